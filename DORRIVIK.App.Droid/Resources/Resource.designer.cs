// Stand-in for the Resource.designer.cs that aapt generates from Resources/: the ids MainActivity uses.
namespace DORRIVIK.App.Droid
{
    public partial class Resource
    {
        public partial class Drawable
        {
            public const int smalliconnotification = 0x7f020000;
        }

        public partial class Layout
        {
            public const int Tabbar = 0x7f030000;
            public const int Toolbar = 0x7f030001;
        }
    }
}
