using Xamarin.Forms;

namespace DORRIVIK.App.Models
{
    /// <summary>
    /// One slide of Home's news rotator.
    /// </summary>
    public class SlideItem
    {
        public ImageSource ImgSource { get; set; }
        public string Title { get; set; }
        public PressRelease ReleaseInfo { get; set; }
    }
}
