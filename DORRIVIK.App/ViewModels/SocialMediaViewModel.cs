using Xamarin.Essentials;
using Xamarin.Forms;

namespace DORRIVIK.App.ViewModels
{
    /// <summary>
    /// The social popups' icons: each link opens outside the app.
    /// </summary>
    public class SocialMediaViewModel : ViewModelBase
    {
        public Command OpenAppCommand
        {
            get
            {
                return new Command<string>(async url =>
                {
                    await Launcher.OpenAsync(url);
                });
            }
        }
    }
}
