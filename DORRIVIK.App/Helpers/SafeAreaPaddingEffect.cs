using Xamarin.Forms;

namespace DORRIVIK.App.Helpers
{
    /// <summary>
    /// Pads content clear of notches on platforms that register "DORRIVIK.SafeAreaPaddingEffect";
    /// none is registered on Android, so there it changes nothing.
    /// </summary>
    public class SafeAreaPaddingEffect : RoutingEffect
    {
        public SafeAreaPaddingEffect() : base("DORRIVIK.SafeAreaPaddingEffect")
        {
        }
    }
}
