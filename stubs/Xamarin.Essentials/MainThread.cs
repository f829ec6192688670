// Stand-in for Xamarin.Essentials.MainThread: as the package does, the work runs at once when the caller is on the main
// thread, else it goes to Xamarin.Forms' Device.BeginInvokeOnMainThread, the one UI loop that the host sets in
// Device.PlatformServices.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class MainThread
    {
        public static void BeginInvokeOnMainThread(Action action)
        {
            if (Xamarin.Forms.Device.IsInvokeRequired) Xamarin.Forms.Device.BeginInvokeOnMainThread(action);
            else action();
        }

        public static bool IsMainThread => !Xamarin.Forms.Device.IsInvokeRequired;

        public static Task<T> InvokeOnMainThreadAsync<T>(Func<T> func)
        {
            var done = new TaskCompletionSource<T>();
            BeginInvokeOnMainThread(() =>
            {
                try { done.SetResult(func()); }
                catch (Exception ex) { done.SetException(ex); }
            });
            return done.Task;
        }

        public static Task InvokeOnMainThreadAsync(Action action) => InvokeOnMainThreadAsync(() => { action(); return true; });
    }
}
