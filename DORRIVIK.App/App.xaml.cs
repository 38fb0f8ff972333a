/*
 * Builds the app's root page as a navigation stack with the home view at its base; the string
 * constructor can push a news or missing-persons view on top, and the lifecycle overrides do
 * nothing.
 */
using System;
using Xamarin.Forms;

namespace DORRIVIK.App
{
    public partial class App : Application
    {
        public App ()
        {
            InitializeComponent();

            MainPage = new NavigationPage(new Views.HomeView());
        }

        // OTHER CLASSES MIGHT WANT TO KICK OFF THE APP
        // ON SPECIFIC VIEWS
        public App(string type)
        {
            InitializeComponent();

            MainPage = new NavigationPage(new Views.HomeView());

            // Matching ignores case, so "news" and "News" both push the news view; any other value
            // leaves only the home view.
            switch(type.ToUpper())
            {
                case "NEWS":
                    MainPage.Navigation.PushAsync(new Views.NewsView());
                    break;
                case "ALERTS":
                    MainPage.Navigation.PushAsync(new Views.MissingPersonsView());
                    break;
                default:
                    break;
            }
        }

        public void StartOnNews()
        {
            MainPage.Navigation.PushAsync(new Views.NewsView());
        }

        protected override void OnStart ()
        {
        }

        protected override void OnSleep ()
        {
        }

        protected override void OnResume ()
        {
        }
    }
}
