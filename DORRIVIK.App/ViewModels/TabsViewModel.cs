using System;
using DORRIVIK.App.Helpers;
using DORRIVIK.App.Views;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;

namespace DORRIVIK.App.ViewModels
{
    /// <summary>
    /// The commands of Home's tiles (the three tabs) and of the crime tips popup.
    /// </summary>
    public class TabsViewModel : ViewModelBase
    {
        /// <summary>
        /// Keys are appended as they are, so a key must already be URL-safe; "citations" requests
        /// .../dynalink/citations.
        /// </summary>
        const string dynaLinkUrl = "https://webapps.agency.example/Passthru/api/dynalink/";

        public Command GoMissionCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new MissionView());
                });
            }
        }

        public Command GoNewsCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new NewsView());
                });
            }
        }

        public Command GoCareersCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new JobOpeningsView());
                });
            }
        }

        public Command GoMissingPersonCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new MissingPersonsView());
                });
            }
        }

        public Command ShowSocialCommand
        {
            get
            {
                return new Command(async () =>
                {
                    // PushPopupAsync shows the popup over the current page instead of pushing onto
                    // the navigation stack.
                    await Application.Current.MainPage.Navigation.PushPopupAsync(new SocialPopupView());
                });
            }
        }

        public Command ShowSocialESPCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await Application.Current.MainPage.Navigation.PushPopupAsync(new SocialPopupEspView());
                });
            }
        }

        /// <summary>
        /// The parameter is a key such as "citations"; the feed API answers the link as a JSON
        /// string, which then opens in the web page.
        /// </summary>
        public Command GoDynaLinkCommand
        {
            get
            {
                // Command<string> receives the CommandParameter as the key; a null key requests
                // the base URL itself.
                return new Command<string>(async key =>
                {
                    try
                    {
                        var response = await APIHandler.GetFeedAsync(dynaLinkUrl + key);
                        // The body must be a quoted JSON string; plain text or an object throws
                        // and is only logged below.
                        var url = JsonConvert.DeserializeObject<string>(response);
                        await OpenWebPageAsync(url);
                    }
                    catch (Exception ex)
                    {
                        // Failures are only written to the console; the tap then has no visible
                        // effect.
                        Console.WriteLine(ex);
                    }
                });
            }
        }
    }
}
