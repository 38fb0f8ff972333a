/*
 * Loads the contact page from XAML, then restyles the app-wide navigation bar from two color
 * resources.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DORRIVIK.App.ViewModels;

namespace DORRIVIK.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactView : ContentPage
    {
        public ContactView()
        {
            // The bar setters assume MainPage is a NavigationPage; otherwise the cast throws.
            InitializeComponent();
            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = (Color)Application.Current.Resources["ToolbarBgColor"];
            ((NavigationPage)Application.Current.MainPage).BarTextColor = (Color)Application.Current.Resources["ToolbarTextColor"];
        }
    }
}
