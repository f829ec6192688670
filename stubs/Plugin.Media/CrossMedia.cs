// Stand-in for Xam.Plugin.Media (package not served): CrossMedia.Current. There is no gallery or camera here:
// a picked photo is the file that the host hands over through PickPhotoHandler (null: nothing was picked).
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        static readonly Lazy<IMedia> _implementation = new Lazy<IMedia>(() => new MediaImplementation());

        public static IMedia Current => _implementation.Value;
    }

    public class MediaImplementation : IMedia
    {
        // Set by the host: returns the path of the picture the user picks, or null when the pick is cancelled.
        public static Func<PickMediaOptions, Task<string>> PickPhotoHandler { get; set; }

        public bool IsPickPhotoSupported => true;

        public bool IsCameraAvailable => true;

        public async Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
        {
            var handler = PickPhotoHandler;
            if (handler == null)
                return null;
            var path = await handler(options ?? new PickMediaOptions()).ConfigureAwait(false);
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return null;
            return new MediaFile(path, () => File.OpenRead(path));
        }
    }
}
