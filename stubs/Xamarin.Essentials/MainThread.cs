// Stand-in for Xamarin.Essentials.MainThread: the work goes to Xamarin.Forms' Device.BeginInvokeOnMainThread,
// so it runs on the one UI loop that the host sets in Device.PlatformServices.
using System;

namespace Xamarin.Essentials
{
    public static class MainThread
    {
        public static void BeginInvokeOnMainThread(Action action)
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(action);
        }
    }
}
