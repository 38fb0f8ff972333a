/*
 * Sets up one shared test world for the app's Android head and gives the tests ways to drive it.
 * The static constructor writes JSON feeds into a fresh temporary folder, starts FeedAndHubServer
 * on a free loopback port, and publishes its URL, the hub connection string and the data folder
 * through environment variables. Because that constructor runs before any member of Droid is first
 * used, every test that touches Droid finds the feeds and variables ready. Start launches
 * MainActivity, and the remaining helpers walk Application.Current's Xamarin.Forms element tree to
 * find pages and views and fire their taps and clicks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using DORRIVIK.App.Droid;
using DORRIVIK.App.ViewModels;
using DORRIVIK.App.Views;
using StandInServer;
using Xamarin.Forms;
using Xunit;

// Application.Current, the popup stack and the device are one per process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DORRIVIK.App.Tests
{
    /// <summary>
    /// Starts the app as Android does (MainActivity through Instrumentation), with the stand-in
    /// server in-process serving the feeds written here, and drives its pages.
    /// </summary>
    static class Droid
    {
        /// <summary>
        /// The hub key shared by the server and the app; PushTests swaps in a different key to make
        /// the server refuse a signature.
        /// </summary>
        public const string Key = "dGVzdC1rZXk=";
        /// <summary>
        /// Created once per process, and nothing here deletes it; PushTests treats its files
        /// subfolder as the app's saved state.
        /// </summary>
        public static readonly string Data = Directory.CreateTempSubdirectory("dorrivik-tests").FullName;
        public static readonly string Feeds = Path.Combine(Data, "feeds");
        public static readonly FeedAndHubServer Server;

        static Droid()
        {
            // File.WriteAllText does not create folders, so the dynalink subfolder must exist
            // before the citations feed below is written.
            Directory.CreateDirectory(Path.Combine(Feeds, "dynalink"));
            Feed("weather", "{'Wthr':{'WthrIcon':'https://weather.example/sun.png','CurrentTemp':'72°F'}}");
            Feed("bulletin", "{'Message':'Road closed','Uri':'https://news.example/closure'}");
            Feed("news", News(Article("1", "https://img.example/1.jpg"), Article("2", ""), Article("3", "https://img.example/3.jpg"), Article("4", "https://img.example/4.jpg")));
            Feed("careers", "{'Root':[{'JobOpenings':[{'PositionTitle':'Deputy','PostDates':'Nov 1','Salary':'$50k','JobApplyUrl':'https://jobs.example/apply/1','JobDescription':'<p>Patrol</p>'},{'PositionTitle':'Clerk'}]}]}");
            Feed("alerts", "{'Root':[{'Alerts':[" +
                "{'DocumentId':'1','FullName':'Ann Old','MissingDate':'2026-09-01','IsEndangered':true}," +
                "{'DocumentId':'2','FullName':'Bo Found','MissingDate':'2026-12-01','IsFound':true}," +
                "{'DocumentId':'3','FullName':'Cy New','MissingDate':'2026-11-20'}]}]}");
            // After the quotes are replaced, the file holds a bare JSON string. The server serves
            // it at Passthru/api/dynalink/citations because it appends .json to the path.
            Feed("dynalink/citations", "'https://citations.example/pay'");
            // Server is still null here, so Connection gives an empty Endpoint. This does no harm,
            // because the server reads only the key name and key; the later call, made once Server
            // is set, carries the real base URL.
            Server = new FeedAndHubServer(Feeds, Connection(Key));
            // With no port given, Start probes for a free one, so repeated runs do not collide on
            // a fixed port.
            Server.Start();
            // Paths under this base map to files: GET Passthru/api/news serves feeds/news.json,
            // and a path with no matching file gets 404.
            Environment.SetEnvironmentVariable("DORRIVIK_PASSTHRU_URL", Server.BaseUrl + "Passthru/api");
            Environment.SetEnvironmentVariable("DORRIVIK_NH_CONNECTION", Connection(Key));
            Environment.SetEnvironmentVariable("DORRIVIK_ANDROID_DATA", Data);
        }

        public static string Connection(string key) =>
            $"Endpoint={Server?.BaseUrl};SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey={key}";

        /// <summary>
        /// Each single quote becomes a double quote, so feeds can be written without escaping. The
        /// \' in Article's link turns into \", which is a valid escape inside a JSON string.
        /// </summary>
        public static void Feed(string name, string json) => File.WriteAllText(Path.Combine(Feeds, name + ".json"), json.Replace('\'', '"'));

        /// <summary>Serves another feed while the action runs, then the one it replaced.</summary>
        public static void WithFeed(string name, string json, Action action)
        {
            // The feed must already exist, since ReadAllText throws otherwise; the finally block
            // puts the old content back even when the action fails an assertion.
            var file = Path.Combine(Feeds, name + ".json");
            var original = File.ReadAllText(file);
            Feed(name, json);
            try
            {
                action();
            }
            finally
            {
                File.WriteAllText(file, original);
            }
        }

        /// <summary>
        /// One press-release item whose image URL is the caller's; an empty string gives an item
        /// with an empty ArticleImageUri, as article 2 in the static constructor.
        /// </summary>
        public static string Article(string n, string image) =>
            $"{{'PressReleaseTitle':'Title {n}','PressReleaseSummary':'<p>Summary&amp;{n}</p>','PressReleaseText':'<p>Read <a href=\\'https://x.example\\'>more</a></p>'," +
            $"'DocumentLastPublished':'2026-11-30T09:00:00','dorrivikPressReleaseLocationCityStateZip':'Example City','PressReleaseUri':'https://news.example/{n}','ArticleImageUri':'{image}'}}";

        public static string News(params string[] articles) => "{'Root':[{'Articles':[" + string.Join(",", articles) + "]}]}";

        /// <summary>Starts MainActivity from an intent, with an optional "type-code", as the launcher or a tap does.</summary>
        public static MainActivity Start(string typeCode = null)
        {
            // The bundle passed below is null, as on a first launch. A non-null typeCode goes in
            // as the "type-code" extra, the same key PushTests reads from a notification's intent.
            var intent = new Intent();
            if (typeCode != null)
            {
                intent.PutExtra("type-code", typeCode);
            }
            var activity = new MainActivity { Intent = intent };
            new Instrumentation().CallActivityOnCreate(activity, null);
            return activity;
        }

        /// <summary>
        /// Throws InvalidCastException if the app's main page is not a NavigationPage.
        /// </summary>
        public static NavigationPage Nav => (NavigationPage)Application.Current.MainPage;

        /// <summary>
        /// The last page of the navigation stack is the one on screen; Last throws if the stack is
        /// empty.
        /// </summary>
        public static Page Top => Nav.Navigation.NavigationStack.Last();

        public static void WaitFor(Func<bool> condition, int seconds = 10)
        {
            // Polls every 20 ms until the condition holds or time runs out, then asserts once
            // more, so a timeout fails the test instead of returning quietly; the default 10
            // seconds allows about 500 polls.
            var end = DateTime.Now.AddSeconds(seconds);
            while (!condition() && DateTime.Now < end)
            {
                Thread.Sleep(20);
            }
            Assert.True(condition());
        }

        /// <summary>
        /// Root first, then each logical child's subtree in order: a depth-first pre-order walk.
        /// </summary>
        public static IEnumerable<Element> Tree(Element element) =>
            new[] { element }.Concat(((IElementController)element).LogicalChildren.SelectMany(Tree));

        /// <summary>
        /// The first match in walk order wins; when nothing matches, First throws
        /// InvalidOperationException, which fails the test.
        /// </summary>
        public static T Find<T>(Element root, Func<T, bool> match = null) where T : Element =>
            Tree(root).OfType<T>().First(x => match == null || match(x));

        public static void Tap(View view)
        {
            // Fires every tap recognizer on the view; a view without one is left untouched.
            foreach (var gesture in view.GestureRecognizers.OfType<TapGestureRecognizer>())
            {
                gesture.SendTapped(view);
            }
        }

        /// <summary>Taps the view whose tap gesture carries this command parameter (a link).</summary>
        public static void TapOn(Element root, string parameter) =>
            Tap(Find<View>(root, v => v.GestureRecognizers.OfType<TapGestureRecognizer>().Any(g => Equals(g.CommandParameter, parameter))));

        /// <summary>Home's round phone button (the website button beside it carries its link).</summary>
        public static void TapPhoneButton() =>
            Tap(Find<Frame>(Nav.RootPage, f => f.CornerRadius == 30 && f.GestureRecognizers.OfType<TapGestureRecognizer>().All(g => g.CommandParameter == null)));

        /// <summary>
        /// A cast of the root page's binding context, which throws if Home is bound to another
        /// type.
        /// </summary>
        public static HomeViewModel HomeModel => (HomeViewModel)Nav.RootPage.BindingContext;

        /// <summary>One of Home's three tabs: 0 home, 1 law enforcement, 2 media.</summary>
        public static ContentView Tab(int index) =>
            ((IList<ContentView>)((HomeView)Nav.RootPage).FindByName<CarouselView>("cvContent").ItemsSource)[index];

        /// <summary>
        /// Taps the first Image inside the tile whose NavText matches; the tap reaches only
        /// recognizers attached to that Image itself.
        /// </summary>
        public static void TapTile(ContentView tab, string text) => Tap(Find<Image>(Find<NavButtonView>(tab, n => n.NavText == text)));

        public static Page Modal => Nav.Navigation.ModalStack.Last();

        /// <summary>
        /// Throws InvalidCastException unless the top page is a WebWrapView whose WebView named
        /// wwView has a URL source.
        /// </summary>
        public static string WebUrl => ((UrlWebViewSource)((WebWrapView)Top).FindByName<WebView>("wwView").Source).Url;

        /// <summary>A card of a list, built from the list's item template for one item.</summary>
        public static View Card(Element page, object item)
        {
            // Builds a fresh card from the first CollectionView's template, not the one on screen,
            // then binds it to the item so its bindings evaluate against that item.
            var card = (View)Find<CollectionView>(page).ItemTemplate.CreateContent();
            card.BindingContext = item;
            return card;
        }

        /// <summary>
        /// SendClicked raises Clicked and runs the button's command, as a real press does; the
        /// button is the first in the tree with exactly that text.
        /// </summary>
        public static void Click(Element root, string text) => ((IButtonController)Find<Button>(root, b => b.Text == text)).SendClicked();

        /// <summary>What the action prints (the stand-in dialer and browser print what they receive).</summary>
        public static string Printed(Action action)
        {
            // Console.Out is process-wide, so the synchronized writer also catches output from
            // other threads during the action, the server's request log lines included. The 100 ms
            // sleep gives asynchronous work time to print before finally restores the old writer.
            var previous = Console.Out;
            var writer = new StringWriter();
            Console.SetOut(TextWriter.Synchronized(writer));
            try
            {
                action();
                Thread.Sleep(100);
            }
            finally
            {
                Console.SetOut(previous);
            }
            return writer.ToString();
        }
    }
}
