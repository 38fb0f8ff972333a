/*
 * Shows the web page at the given address under the given title, and recolors the main navigation
 * bar; the main page must be a NavigationPage or the casts throw.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DORRIVIK.App.Models;

namespace DORRIVIK.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebWrapView : ContentPage
    {
        public WebWrapView(string url,string title)
        {
            InitializeComponent();
            wwView.Source = url;
            Title = title;
            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = Color.FromHex("#24372d");
            ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.AntiqueWhite;
        }
    }
}
