// Stand-in for Xam.Plugin.Media's abstractions (package not served): the media interface, options and file.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Plugin.Media.Abstractions
{
    public interface IMedia
    {
        bool IsPickPhotoSupported { get; }
        bool IsCameraAvailable { get; }
        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null);
    }

    public enum CameraDevice
    {
        Rear,
        Front
    }

    public class PickMediaOptions
    {
        public int CompressionQuality { get; set; } = 100;
    }

    public class StoreCameraMediaOptions
    {
        public string Name { get; set; }
        public int CompressionQuality { get; set; } = 100;
        public CameraDevice DefaultCamera { get; set; }
        public bool SaveToAlbum { get; set; }
    }

    public sealed class MediaFile : IDisposable
    {
        readonly Func<Stream> _streamGetter;
        bool _disposed;

        public MediaFile(string path, Func<Stream> streamGetter)
        {
            Path = path;
            _streamGetter = streamGetter;
        }

        public string Path { get; }

        public Stream GetStream()
        {
            if (_disposed)
                throw new ObjectDisposedException(null);
            return _streamGetter();
        }

        public void Dispose()
        {
            _disposed = true;
        }
    }
}
