/*
 * Checks how the app starts: a start without a code shows home at the root of a navigation page
 * and registers the notification channel. A type code pushes its section above home, while the
 * weather code leaves home on top. StartOnNews pushes news on demand, and the template MainPage
 * still builds.
 */
using Android.App;
using DORRIVIK.App.Helpers;
using DORRIVIK.App.Views;
using Xamarin.Forms;
using Xunit;

namespace DORRIVIK.App.Tests
{
    public class StartTests
    {
        [Fact]
        public void LauncherIntentOpensHomeInANavigationPageAndCreatesTheChannel()
        {
            // Start returns the activity, which is used to look up the notification channel.
            var activity = Droid.Start();

            Assert.IsType<HomeView>(Droid.Nav.RootPage);
            Assert.Single(Droid.Nav.Navigation.NavigationStack);
            Assert.NotNull(NotificationManager.FromContext(activity).GetNotificationChannel(AppConstants.NotificationChannelName));
        }

        [Theory]
        [InlineData("news", typeof(NewsView))]
        [InlineData("ALERTS", typeof(MissingPersonsView))]
        [InlineData("weather", typeof(HomeView))]
        public void TypeCodeOpensItsSectionAboveHome(string typeCode, System.Type top)
        {
            Droid.Start(typeCode);

            Assert.IsType<HomeView>(Droid.Nav.RootPage);
            // For weather, no section is pushed, so home stays on top.
            Assert.IsType(top, Droid.Top);
        }

        [Fact]
        public void StartOnNewsPushesNews()
        {
            Droid.Start();

            ((App)Application.Current).StartOnNews();

            Assert.IsType<NewsView>(Droid.Top);
        }

        [Fact]
        public void TemplatePageShowsItsWelcome()
        {
            Droid.Start();

            // MainPage is built on its own here, outside navigation.
            Assert.Equal("Welcome to Xamarin.Forms!", Droid.Find<Label>(new MainPage()).Text);
        }
    }
}
