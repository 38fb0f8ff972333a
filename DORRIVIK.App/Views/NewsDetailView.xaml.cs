/*
 * Displays the given press release by loading the page's XAML layout first, then passing the
 * release to vmDetail.
 */
using DORRIVIK.App.Models;
using DORRIVIK.App.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORRIVIK.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsDetailView : ContentPage
    {
        public NewsDetailView(PressRelease pr)
        {
            InitializeComponent();
            vmDetail.CurrentRelease = pr;
        }
    }
}
