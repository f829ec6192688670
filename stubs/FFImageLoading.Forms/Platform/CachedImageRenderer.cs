// Stand-in for FFImageLoading.Forms.Platform's CachedImageRenderer (package not served): the start-up Init call.
namespace FFImageLoading.Forms.Platform
{
    public static class CachedImageRenderer
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(bool? enableFastRenderer)
        {
            IsInitialized = true;
        }
    }
}
