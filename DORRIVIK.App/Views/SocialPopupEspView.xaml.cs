/*
 * Shows a popup page over a dimmed backdrop and closes it when its close button is clicked.
 */
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Extensions;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORRIVIK.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SocialPopupEspView : Rg.Plugins.Popup.Pages.PopupPage
    {
        public SocialPopupEspView()
        {
            InitializeComponent();
            // Black at 0.8 alpha dims the page underneath while leaving it faintly visible.
            BackgroundColor = new Color(0, 0, 0, 0.8);
        }

        private async void Btn_Close_OnClicked(object sender, EventArgs e)
        {
            // Pops whichever popup is on top of the popup stack, so this closes this page only
            // while it is the topmost popup.
            await Application.Current.MainPage.Navigation.PopPopupAsync();
        }
    }
}
