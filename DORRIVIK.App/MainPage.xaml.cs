/*
 * Code-behind for a content page that only loads its XAML layout.
 */
using Xamarin.Forms;

namespace DORRIVIK.App
{
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            InitializeComponent();
        }
    }
}
