/*
 * Drives the app end to end through the Droid helpers: each test starts the app, optionally with a
 * type code, then polls with WaitFor until the asynchronous feed loads land in the view models. It
 * then taps views or runs commands and checks the top page, the modal, the popup stack or the
 * address the web page opened. Feed contents come from files in Droid.Feeds, and Droid.WithFeed
 * replaces them for one action. Tests that change the feed files, Connectivity or DeviceDisplay
 * put them back in finally blocks, so later tests see the defaults.
 */
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DORRIVIK.App.ViewModels;
using DORRIVIK.App.Views;
using Rg.Plugins.Popup;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace DORRIVIK.App.Tests
{
    /// <summary>The screens and their feeds, from the start through the stand-in feed API.</summary>
    public class ScreenTests
    {
        [Fact]
        public void HomeShowsWeatherAndTheBulletinWhoseTapOpensItsLink()
        {
            Droid.Start();
            var home = Droid.HomeModel;
            // Weather and bulletin arrive asynchronously after Start, so the test waits for both
            // before asserting.
            Droid.WaitFor(() => home.CurrentWeather != null && home.CurrentMessage?.Message == "Road closed");

            Assert.Equal("72°F", home.CurrentWeather.CurrentTemp);
            Assert.Equal("https://weather.example/sun.png", home.CurrentWeather.WthrIcon);
            Assert.True(home.CurrentMessage.IsMessageAvailable);
            // Tapping the bulletin's link opens it in the in-app web page.
            Droid.TapOn(Droid.Nav.RootPage, "https://news.example/closure");
            Assert.Equal("https://news.example/closure", Droid.WebUrl);
        }

        [Fact]
        public void FailedBulletinLeavesTheBannerBlank()
        {
            // Moving the bulletin file aside makes its request fail; the finally block moves it
            // back so other tests still find the feed.
            var bulletin = Path.Combine(Droid.Feeds, "bulletin.json");
            File.Move(bulletin, bulletin + ".off");
            try
            {
                Droid.Start();
                // A failed bulletin leaves an empty message rather than a null one, and
                // IsMessageAvailable is false.
                Droid.WaitFor(() => Droid.HomeModel.CurrentMessage?.Message == "");
                Assert.False(Droid.HomeModel.CurrentMessage.IsMessageAvailable);
            }
            finally
            {
                File.Move(bulletin + ".off", bulletin);
            }
        }

        [Fact]
        public void OfflineHomeAsksNoFeedShowsOneBundledSlideAndNoSettings()
        {
            // Network access is cut before Start, so the home model sees itself offline from the
            // first moment.
            Connectivity.NetworkAccess = NetworkAccess.None;
            try
            {
                // The request count before Start is compared after the pause, which shows that no
                // feed was requested while offline.
                var asked = Droid.Server.Requests.Count;
                Droid.Start();
                var home = Droid.HomeModel;

                Assert.Equal("No internet connection found.", home.CurrentMessage.Message);
                // Offline, the rotator holds exactly one slide, a bundled stream image, and that
                // slide is current.
                var slide = Assert.Single(home.SlidesList);
                Assert.Same(slide, home.CurrentSlide);
                Assert.IsType<StreamImageSource>(slide.ImgSource);
                Assert.False(Droid.Find<Button>(Droid.Nav.RootPage, b => b.Text == "Notifications").Command.CanExecute(null));
                // The pause gives any background load time to reach the server before the count is
                // compared.
                Thread.Sleep(300);
                Assert.Equal(asked, Droid.Server.Requests.Count);
            }
            finally
            {
                // Restoring Internet access keeps the offline state from leaking into later tests.
                Connectivity.NetworkAccess = NetworkAccess.Internet;
            }
        }

        [Fact]
        public void RotatorShowsTheFirstThreeArticlesAdvancesWrapsAndOpensTheTappedOne()
        {
            Droid.Start();
            var home = Droid.HomeModel;
            // The news feed has four articles and the rotator takes only the first three.
            Droid.WaitFor(() => home.SlidesList.Count == 3);

            Assert.Equal(new[] { "Title 1", "Title 2", "Title 3" }, home.SlidesList.Select(s => s.Title));
            // An article with an image address gets a UriImageSource; one without gets the bundled
            // stream image.
            Assert.IsType<UriImageSource>(home.SlidesList[0].ImgSource);
            Assert.IsType<StreamImageSource>(home.SlidesList[1].ImgSource);
            // Starting from the last slide, the rotator wraps to index 0 and then advances to 1;
            // the limit of 7 gives each timed step room to happen.
            home.CurrentSlide = home.SlidesList[2];
            Droid.WaitFor(() => home.CurrentSlide == home.SlidesList[0], 7);
            Droid.WaitFor(() => home.CurrentSlide == home.SlidesList[1], 7);

            // A slide view is built from the carousel's item template and bound to the third
            // slide, so its tap handler can be run directly.
            var slide = (View)((HomeView)Droid.Nav.RootPage).FindByName<CarouselView>("cvSpotlight").ItemTemplate.CreateContent();
            slide.BindingContext = home.SlidesList[2];
            Droid.Tap(slide);
            // The tap opens a modal whose NewsDetailViewModel holds the tapped article.
            Assert.Equal("Title 3", ((NewsDetailViewModel)Droid.Modal.BindingContext).CurrentRelease.Title);
        }

        [Fact]
        public void HeaderTapScrollsTheTabsAndMarksTheCurrentTab()
        {
            Droid.Start();
            var page = (HomeView)Droid.Nav.RootPage;
            var tabs = page.FindByName<CarouselView>("cvContent");
            var requested = -1;
            // The handler records the index of a ScrollTo request; -1 means none was made.
            tabs.ScrollToRequested += (sender, e) => requested = e.Index;

            var media = Droid.Find<Label>(page, l => l.Text == "MEDIA");
            Droid.Tap(media);
            // MEDIA is the third header, so the tap asks the carousel to scroll to index 2.
            Assert.Equal(2, requested);

            // What the platform does once the carousel has scrolled there.
            tabs.Position = 2;
            tabs.CurrentItem = Droid.Tab(2);
            var home = Droid.Find<Label>(page, l => l.Text == "HOME");
            // The header style follows CurrentItem: the selected header is bold with its second
            // child visible, and the others are normal with that child hidden.
            Assert.Equal(FontAttributes.Bold, media.FontAttributes);
            Assert.True(((StackLayout)media.Parent).Children[1].IsVisible);
            Assert.Equal(FontAttributes.None, home.FontAttributes);
            Assert.False(((StackLayout)home.Parent).Children[1].IsVisible);
        }

        [Fact]
        public void HomeButtonsOpenTheSiteContactUsAndSettings()
        {
            Droid.Start();
            var page = Droid.Nav.RootPage;

            // The site button opens the address in the web page, whose title shows only the host
            // part.
            Droid.TapOn(page, "https://www.sheriff-office.example/");
            Assert.Equal("https://www.sheriff-office.example/", Droid.WebUrl);
            Assert.Equal("www.sheriff-office.example", Droid.Top.Title);
            // The phone button pushes the contact page; the Notifications button pushes settings
            // on top of it.
            Droid.TapPhoneButton();
            Assert.IsType<ContactView>(Droid.Top);
            Droid.Click(page, "Notifications");
            Assert.IsType<SettingsView>(Droid.Top);
        }

        [Fact]
        public void HomeTilesOpenTheirPages()
        {
            Droid.Start();
            // Tab(0) is the home tab; each tile then either pushes a page, so Top becomes that
            // page, or opens a fixed address in the web page.
            var tab = Droid.Tab(0);

            Droid.TapTile(tab, "Mission Statement");
            Assert.IsType<MissionView>(Droid.Top);
            Droid.TapTile(tab, "News");
            Assert.IsType<NewsView>(Droid.Top);
            Droid.TapTile(tab, "Arrest");
            Assert.Equal("https://webapps.county-office.example/ArrestInquiryMobileHeaderless", Droid.WebUrl);
            Droid.TapTile(tab, "Join DORRIVIK");
            Assert.IsType<JobOpeningsView>(Droid.Top);
            Droid.TapTile(tab, "Missing Persons");
            Assert.IsType<MissingPersonsView>(Droid.Top);
            Droid.TapTile(tab, "Traffic");
            Assert.Equal("https://gis.county-office.example/publicgis/trafficaccidents/", Droid.WebUrl);
        }

        [Fact]
        public void LawEnforcementTilesOpenTheirLinksAndCitationsTheFeedsLink()
        {
            Droid.Start();
            var tab = Droid.Tab(1);

            Droid.TapTile(tab, "Submit Tip");
            Assert.Equal("https://app.citizenobserver.com/tips/new?alert_group_id=123", Droid.WebUrl);
            Droid.TapTile(tab, "File Report");
            Assert.EndsWith("/File-a-Police-Report", Droid.WebUrl);
            Droid.TapTile(tab, "File Registration");
            Assert.EndsWith("/Online-Registration-Services", Droid.WebUrl);
            // The Citations address comes from a feed, so the test waits until the web page is on
            // top with that address instead of checking at once.
            Droid.TapTile(tab, "Citations");
            Droid.WaitFor(() => Droid.Top is WebWrapView && Droid.WebUrl == "https://citations.example/pay");
        }

        [Fact]
        public void MediaTilesOpenTheSocialPopupsAndTheirLinks()
        {
            Droid.Start();
            var tab = Droid.Tab(2);

            Droid.TapTile(tab, "Social Media");
            // Each social tile pushes exactly one popup and its OK button pops it, so the stack is
            // empty after the second popup closes.
            Droid.Click(Assert.IsType<SocialPopupView>(Assert.Single(Popup.PopupStack)), "OK");
            Droid.TapTile(tab, "Redes Sociales");
            Droid.Click(Assert.IsType<SocialPopupEspView>(Assert.Single(Popup.PopupStack)), "OK");
            Assert.Empty(Popup.PopupStack);
            Droid.TapTile(tab, "Podcast");
            Assert.EndsWith("/Podcasts", Droid.WebUrl);
            Droid.TapTile(tab, "Videos");
            Assert.Equal("https://portal.example/video", Droid.WebUrl);
        }

        [Fact]
        public void NewsListsArticlesOpensTheirDetailAndRefreshes()
        {
            // Starting with the news code puts the news page on top of home.
            Droid.Start("news");
            var page = Droid.Top;
            var news = (NewsViewModel)page.BindingContext;
            // The first load fills four articles; IsBusy clears once loading ends.
            Droid.WaitFor(() => !news.IsBusy && news.CurrentNews.Count == 4);

            Assert.IsType<UriImageSource>(news.CurrentNews[0].NewsImage);
            Assert.IsType<StreamImageSource>(news.CurrentNews[1].NewsImage);
            // CleanDescription holds the article summary as plain text, which the card shows.
            Assert.Equal("Summary&1", news.CurrentNews[0].CleanDescription);
            var card = Droid.Card(page, news.CurrentNews[0]);
            // The card shows the date in the converter's long form, together with the city.
            Assert.NotNull(Droid.Find<Label>(card, l => l.Text == "November 30, 2026"));
            Assert.NotNull(Droid.Find<Label>(card, l => l.Text == "Example City"));
            Droid.Click(card, "More");
            // More opens a modal bound to the same article instance, not a copy.
            Assert.Same(news.CurrentNews[0], ((NewsDetailViewModel)Droid.Modal.BindingContext).CurrentRelease);

            var busyWhenLoaded = false;
            // The handler stores IsBusy at the moment CurrentNews is replaced and keeps its last
            // value for other properties.
            news.PropertyChanged += (sender, e) => busyWhenLoaded = e.PropertyName == nameof(news.CurrentNews) ? news.IsBusy : busyWhenLoaded;
            // WithFeed swaps the news feed for the duration of the action; here the feed holds a
            // single article with no image.
            Droid.WithFeed("news", Droid.News(Droid.Article("5", "")), () =>
            {
                news.RefreshCommand.Execute(null);
                Droid.WaitFor(() => news.CurrentNews.Count == 1 && news.CurrentNews[0].Title == "Title 5");
            });
            // The list was replaced while IsBusy was still true, and the flag clears only
            // afterwards.
            Assert.True(busyWhenLoaded);
            Droid.WaitFor(() => !news.IsBusy);
        }

        [Fact]
        public void NewsMalformedImageAddressGetsTheDefaultImageAndLaterArticlesArePrepared()
        {
            NewsViewModel news = null;
            // The three articles have a valid image address, text that is not an address, and an
            // empty image.
            Droid.WithFeed("news", Droid.News(Droid.Article("1", "https://img.example/1.jpg"), Droid.Article("2", "not an address"), Droid.Article("3", "")), () =>
            {
                Droid.Start("news");
                news = (NewsViewModel)Droid.Top.BindingContext;
                Droid.WaitFor(() => !news.IsBusy && news.CurrentNews.Count == 3);
            });

            Assert.IsType<UriImageSource>(news.CurrentNews[0].NewsImage);
            // The malformed address falls back to the bundled image like an empty one, and the
            // article after it is still prepared with its clean description.
            Assert.IsType<StreamImageSource>(news.CurrentNews[1].NewsImage);
            Assert.IsType<StreamImageSource>(news.CurrentNews[2].NewsImage);
            Assert.Equal("Summary&3", news.CurrentNews[2].CleanDescription);
        }

        [Fact]
        public void NewsLaysOutSideBySideInLandscape()
        {
            Droid.Start("news");
            var layout = ((NewsView)Droid.Top).FindByName<StackLayout>("mainLayout");
            // The current display info is saved so the finally block can restore portrait.
            var portrait = DeviceDisplay.MainDisplayInfo;
            try
            {
                // Switching the display to landscape turns the main layout horizontal; restoring
                // portrait afterwards turns it back to vertical.
                DeviceDisplay.MainDisplayInfo = new DisplayInfo(1920, 1080, 2.625, DisplayOrientation.Landscape, DisplayRotation.Rotation90);
                Assert.Equal(StackOrientation.Horizontal, layout.Orientation);
            }
            finally
            {
                DeviceDisplay.MainDisplayInfo = portrait;
            }
            Assert.Equal(StackOrientation.Vertical, layout.Orientation);
        }

        [Fact]
        public void NewsDetailShowsTheArticleWithoutLinksAndOpensTheFullVersion()
        {
            Droid.Start("news");
            var news = (NewsViewModel)Droid.Top.BindingContext;
            Droid.WaitFor(() => news.CurrentNews.Count == 4);

            news.GetNewsDetailCommand.Execute(news.CurrentNews[0]);
            var html = ((HtmlWebViewSource)Droid.Find<WebView>(Droid.Modal).Source).Html;
            // The detail HTML opens with a white-background body and the title as a heading, and
            // the anchor tags are removed while their text is kept.
            Assert.Contains("<body style='background-color: #FFFFFF; color: #000000;'><h1>Title 1</h1>", html);
            Assert.Contains("Read more", html);
            Assert.DoesNotContain("<a", html);
            // Full Version closes the modal first and then opens the article's own link.
            Droid.Click(Droid.Modal, "Full Version");
            Droid.WaitFor(() => Droid.Nav.Navigation.ModalStack.Count == 0);
            Assert.Equal("https://news.example/1", Droid.WebUrl);

            news.GetNewsDetailCommand.Execute(news.CurrentNews[1]);
            // Close only dismisses the modal.
            Droid.Click(Droid.Modal, "Close");
            Assert.Empty(Droid.Nav.Navigation.ModalStack);
        }

        [Fact]
        public void CareersListOpeningsWithDetailApplyCloseAndRefresh()
        {
            Droid.Start();
            Droid.TapTile(Droid.Tab(0), "Join DORRIVIK");
            var page = Droid.Top;
            var jobs = (JobsViewModel)page.BindingContext;
            // The careers feed yields two openings.
            Droid.WaitFor(() => !jobs.IsBusy && jobs.Openings.Count == 2);

            var card = Droid.Card(page, jobs.Openings[0]);
            // The card shows the opening's salary text.
            Assert.NotNull(Droid.Find<Label>(card, l => l.Text == "$50k"));
            Droid.Click(card, "More");
            Assert.Contains("Deputy", ((HtmlWebViewSource)Droid.Find<WebView>(Droid.Modal).Source).Html);
            // Apply closes the detail modal and then opens the opening's application address.
            Droid.Click(Droid.Modal, "Apply");
            Droid.WaitFor(() => Droid.Nav.Navigation.ModalStack.Count == 0);
            Assert.Equal("https://jobs.example/apply/1", Droid.WebUrl);
            jobs.GetJobDetailCommand.Execute(jobs.Openings[1]);
            Droid.Click(Droid.Modal, "Close");
            Assert.Empty(Droid.Nav.Navigation.ModalStack);

            // The replacement feed holds one opening under Root[0].JobOpenings, so refreshing
            // leaves one item.
            Droid.WithFeed("careers", "{'Root':[{'JobOpenings':[{'PositionTitle':'Dispatcher'}]}]}", () =>
            {
                jobs.RefreshData.Execute(null);
                Droid.WaitFor(() => jobs.Openings.Count == 1);
            });

            // A feed that can't be read stops the spinner.
            Droid.WithFeed("careers", "{}", () =>
            {
                // A new jobs page is opened inside the swap so that its first load reads the
                // object that has no Root.
                Droid.TapTile(Droid.Tab(0), "Join DORRIVIK");
                var failed = (JobsViewModel)Droid.Top.BindingContext;
                Droid.WaitFor(() => !failed.IsBusy);
            });
        }

        [Fact]
        public void MissingPersonsListsAlertsNotFoundNewestFirstAndTheirCardsFlip()
        {
            Droid.Start("alerts");
            var page = Droid.Top;
            var missing = (MissingViewModel)page.BindingContext;
            // Only two alerts are listed, which matches alerts that were found being left out.
            Droid.WaitFor(() => missing.CurrentAlerts.Count == 2);

            // The alerts are ordered by missing date, newest first.
            Assert.Equal(new[] { "Cy New", "Ann Old" }, missing.CurrentAlerts.Select(a => a.FullName));
            // The endangered label shows only on the alert that is flagged as endangered.
            Assert.False(Droid.Find<Label>(Droid.Card(page, missing.CurrentAlerts[0]), l => l.Text == "ENDANGERED MISSING PERSON").IsVisible);
            var card = Droid.Card(page, missing.CurrentAlerts[1]);
            Assert.True(Droid.Find<Label>(card, l => l.Text == "ENDANGERED MISSING PERSON").IsVisible);
            // The front and back faces are the parents of the More and Less buttons.
            var front = (View)Droid.Find<Button>(card, b => b.Text == "More").Parent;
            var back = (View)Droid.Find<Button>(card, b => b.Text == "Less").Parent;

            Droid.Click(card, "More");
            // More flips the card to 180 degrees with the back face shown, and the scale is back
            // at 1 when the animation ends; Less reverses this to 0.
            Droid.WaitFor(() => !front.IsVisible && back.IsVisible && card.RotationY == 180 && card.Scale == 1);
            Droid.Click(card, "Less");
            Droid.WaitFor(() => front.IsVisible && !back.IsVisible && card.RotationY == 0 && card.Scale == 1);
        }

        [Fact]
        public void ContactNumberTapReachesTheDialerAndAnEmptyNumberIsIgnored()
        {
            Droid.Start();
            Droid.TapPhoneButton();
            var contact = Droid.Top;

            // Printed captures output during the tap; the tel: address carries the number after
            // the label's colon.
            Assert.Contains("tel:555-555-0104", Droid.Printed(() => Droid.Tap(Droid.Find<Label>(contact, l => l.Text == "Northside Station: 555-555-0104"))));
            // From "911 or 555-555-0101", the second number is the one dialed.
            Assert.Contains("tel:555-555-0101", Droid.Printed(() => Droid.Tap(Droid.Find<Label>(contact, l => l.Text == "Emergency Numbers: 911 or 555-555-0101"))));
            // An empty number makes no dialer call at all.
            Assert.DoesNotContain("PhoneDialer", Droid.Printed(() => ((ContactViewModel)contact.BindingContext).OpenDialerCommand.Execute("")));
        }

        [Fact]
        public void SocialIconsOpenOutsideTheAppAndCrimeTipLinksInTheWebPage()
        {
            Droid.Start();
            Droid.TapTile(Droid.Tab(2), "Social Media");
            // The social popup is the last one pushed onto the popup stack.
            var social = Popup.PopupStack.Last();
            // Social icons open through Launcher, outside the app.
            Assert.Contains("Launcher.OpenAsync http://www.youtube.com/exampleagencyvideo", Droid.Printed(() => Droid.TapOn(social, "http://www.youtube.com/exampleagencyvideo")));
            Droid.Click(social, "OK");

            var crime = new CrimePopupView();
            // The crime popup is pushed directly, and its tip link opens inside the app's web page
            // instead of through Launcher.
            Droid.Nav.Navigation.PushPopupAsync(crime);
            Droid.TapOn(crime, "https://www.p3tips.com/tipform.aspx?ID=155");
            Droid.WaitFor(() => Droid.Top is WebWrapView && Droid.WebUrl == "https://www.p3tips.com/tipform.aspx?ID=155");
            Droid.Click(crime, "OK");
            Assert.Empty(Popup.PopupStack);
        }

        [Fact]
        public async Task MissionPageShowsItsBundledImage()
        {
            Droid.Start();
            Droid.TapTile(Droid.Tab(0), "Mission Statement");

            // The mission image is a stream source; reading it shows that the bundled resource is
            // not empty.
            var source = (StreamImageSource)Droid.Find<Image>(Droid.Top).Source;
            using (var stream = await source.Stream(CancellationToken.None))
            {
                Assert.True(stream.Length > 0);
            }
        }
    }
}
