/*
 * Code-behind for a Xamarin.Forms view whose XAML layout is compiled at build time.
 */
using DORRIVIK.App.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORRIVIK.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class tabHome : ContentView
    {
        public tabHome()
        {
            // Builds the XAML layout; named elements stay null until this call returns.
            InitializeComponent();
        }
    }
}
