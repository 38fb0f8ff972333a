/*
 * Code-behind for a compiled XAML page that builds its layout and then recolors the app-wide
 * navigation bar from shared resources.
 */
using DORRIVIK.App.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORRIVIK.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class JobOpeningsView : ContentPage
    {
		public JobOpeningsView()
        {
            // The bar colouring below throws unless MainPage is a NavigationPage and both colour
            // keys exist in the application resources.
            InitializeComponent();
            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = (Color)Application.Current.Resources["ToolbarBgColor"];
            ((NavigationPage)Application.Current.MainPage).BarTextColor = (Color)Application.Current.Resources["ToolbarTextColor"];
        }
    }
}
