// Stand-in for Xamarin.Essentials.MainThread: as the package does, the work runs at once when the caller is on the main
// thread, else it goes to Xamarin.Forms' Device.BeginInvokeOnMainThread, the one UI loop that the host sets in
// Device.PlatformServices.
using System;

namespace Xamarin.Essentials
{
    public static class MainThread
    {
        public static void BeginInvokeOnMainThread(Action action)
        {
            if (Xamarin.Forms.Device.IsInvokeRequired) Xamarin.Forms.Device.BeginInvokeOnMainThread(action);
            else action();
        }
    }
}
