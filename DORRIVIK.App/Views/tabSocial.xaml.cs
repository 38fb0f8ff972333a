/*
 * Code-behind for a XAML content view; construction only loads its compiled markup.
 */
using DORRIVIK.App.Helpers;
using DORRIVIK.App.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORRIVIK.App.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class tabSocial : ContentView
	{
		public tabSocial()
		{
			// Builds the controls declared in the matching XAML before the view is used.
			InitializeComponent();
		}
	}
}
