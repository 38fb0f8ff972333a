/*
 * Builds a XAML page and, when created, recolors the app-wide navigation bar using colors from the
 * application's resources.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace DORRIVIK.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MissionView : ContentPage
    {
        public MissionView()
        {
            // The casts below throw unless the main page is a NavigationPage and both resource
            // keys hold Color values.
            InitializeComponent();
            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = (Color)Application.Current.Resources["ToolbarBgColor"];
            ((NavigationPage)Application.Current.MainPage).BarTextColor = (Color)Application.Current.Resources["ToolbarTextColor"];


        }
    }
}
