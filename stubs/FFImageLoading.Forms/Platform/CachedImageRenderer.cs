// Stand-in for FFImageLoading.Forms: the platform renderer's start-up call.
namespace FFImageLoading.Forms.Platform
{
    public static class CachedImageRenderer
    {
        /// <summary>
        /// Without a platform renderer there is nothing to set up.
        /// </summary>
        public static void Init(bool? enableFastRenderer)
        {
        }
    }
}
