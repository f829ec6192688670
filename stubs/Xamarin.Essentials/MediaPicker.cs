// Stand-in for Xamarin.Essentials.MediaPicker. There is no gallery or camera here: a picked or taken photo is the
// file that the host hands over through PickPhotoHandler / CapturePhotoHandler (a path; null means cancelled).
using System;
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class MediaPickerOptions
    {
    }

    public class FileResult
    {
        public FileResult(string fullPath)
        {
            FullPath = fullPath;
            FileName = Path.GetFileName(fullPath);
        }

        public string FullPath { get; }

        public string FileName { get; set; }

        public Task<Stream> OpenReadAsync()
        {
            return Task.FromResult<Stream>(File.OpenRead(FullPath));
        }
    }

    public static class MediaPicker
    {
        public static Func<Task<string>> PickPhotoHandler { get; set; }

        public static Func<Task<string>> CapturePhotoHandler { get; set; }

        public static Task<FileResult> PickPhotoAsync(MediaPickerOptions options = null)
        {
            return GetFile(PickPhotoHandler);
        }

        public static Task<FileResult> CapturePhotoAsync(MediaPickerOptions options = null)
        {
            return GetFile(CapturePhotoHandler);
        }

        static async Task<FileResult> GetFile(Func<Task<string>> handler)
        {
            if (handler == null)
                throw new FeatureNotSupportedException();

            var path = await handler();
            return string.IsNullOrEmpty(path) ? null : new FileResult(path);
        }
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
    }
}
