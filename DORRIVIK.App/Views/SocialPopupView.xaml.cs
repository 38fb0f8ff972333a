/*
 * Builds a XAML-defined popup view with a dimmed backdrop, and closes it from a button click.
 */
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORRIVIK.App.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SocialPopupView
	{
		public SocialPopupView ()
		{
			InitializeComponent ();
		    // Black at 0.8 alpha darkens the content behind the popup.
		    BackgroundColor = Color.FromRgba(0, 0, 0, 0.8);
		}

		private async void Btn_Close_OnClicked(object sender, System.EventArgs e)
		{
			// Pops the topmost popup on the main page's popup stack.
			await Application.Current.MainPage.Navigation.PopPopupAsync();
		}
	}
}
