/*
 * Code-behind for a XAML content view whose constructor only builds its build-time compiled
 * layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORRIVIK.App.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class tabLE : ContentView
	{
		public tabLE()
		{
			// Creates the XAML-declared elements; named elements stay null until this runs.
			InitializeComponent ();
		}
	}
}
