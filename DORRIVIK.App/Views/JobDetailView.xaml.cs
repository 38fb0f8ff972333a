/*
 * Shows one job opening by handing the given job to the page's view model after loading the XAML.
 */
using DORRIVIK.App.Models;
using DORRIVIK.App.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORRIVIK.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class JobDetailView : ContentPage
    {
        public JobDetailView(JobOpening job)
        {
            InitializeComponent();
            // InitializeComponent must run first because it creates vmDetail from the XAML.
            vmDetail.CurrentJobOpening = job;
        }
    }
}
