// Stand-in for Xamarin.Essentials.Launcher. Opening an address hands it to the host through OpenHandler (the host
// shows what the phone would open); the address is checked as the real one does.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        public static Action<Uri> OpenHandler { get; set; }

        public static Task OpenAsync(string uri)
        {
            if (string.IsNullOrWhiteSpace(uri))
                throw new ArgumentNullException(nameof(uri));

            return OpenAsync(new Uri(uri));
        }

        public static Task OpenAsync(Uri uri)
        {
            if (uri == null)
                throw new ArgumentNullException(nameof(uri));

            OpenHandler?.Invoke(uri);
            return Task.CompletedTask;
        }
    }
}
