/*
 * Code-behind for a popup page with a dark translucent backdrop, whose close button handler pops
 * the topmost popup off the popup stack.
 */
using System;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORRIVIK.App.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CrimePopupView : PopupPage
	{
		public CrimePopupView()
		{
			InitializeComponent();

            // Black at alpha 0.8 mostly hides the content underneath.
            BackgroundColor = new Color(0, 0, 0, 0.8);
        }

        private async void Btn_Close_OnClicked(object sender, EventArgs e)
        {
            await Application.Current.MainPage.Navigation.PopPopupAsync();
        }
    }
}
