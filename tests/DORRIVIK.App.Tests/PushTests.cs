using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using DORRIVIK.App.Droid;
using DORRIVIK.App.Helpers;
using DORRIVIK.App.Models;
using DORRIVIK.App.ViewModels;
using DORRIVIK.App.Views;
using Firebase.Messaging;
using Newtonsoft.Json;
using Rg.Plugins.Popup;
using Xamarin.Forms;
using Xunit;

namespace DORRIVIK.App.Tests
{
    /// <summary>Push messages, notification taps, hub registration and Settings, from the Android head.</summary>
    public class PushTests
    {
        static void Receive(string title, string body, string typeCode = null, MyFirebaseMessagingService service = null)
        {
            // The type code goes in the data payload. A null title sends a message with no
            // notification part, so any text must then come from the data.
            var data = new Dictionary<string, string>();
            if (typeCode != null)
            {
                data["type-code"] = typeCode;
            }
            (service ?? new MyFirebaseMessagingService()).OnMessageReceived(new RemoteMessage(data, title == null ? null : new RemoteMessage.Notification(title, body)));
        }

        /// <summary>A fresh install: nothing in the app's property store, then the app started.</summary>
        static MainActivity StartFresh()
        {
            // The token test waits for a file to appear here, so this folder holds the app's saved
            // properties; deleting it before Start leaves the app nothing to load.
            var files = Path.Combine(Droid.Data, "files");
            if (Directory.Exists(files))
            {
                Directory.Delete(files, true);
            }
            return Droid.Start();
        }

        static IDictionary<string, object> Stored => Application.Current.Properties;

        /// <summary>
        /// The server keeps only the last body PUT for each id; the indexer throws
        /// KeyNotFoundException if nothing was PUT for that id.
        /// </summary>
        static DeviceInstallation AtHub(string id) => JsonConvert.DeserializeObject<DeviceInstallation>(Droid.Server.Installations[id]);

        static async Task WithHubKey(string key, Func<Task> action)
        {
            // The app reads this variable, so a wrong key makes its signature fail at the server
            // with 401; finally restores the shared key even if the action throws.
            Environment.SetEnvironmentVariable("DORRIVIK_NH_CONNECTION", Droid.Connection(key));
            try
            {
                await action();
            }
            finally
            {
                Environment.SetEnvironmentVariable("DORRIVIK_NH_CONNECTION", Droid.Connection(Droid.Key));
            }
        }

        [Fact]
        public void MessagePostsANotificationOnTheChannelWithItsTypeCodeAndIsSaved()
        {
            // A fresh start, so the active notifications and saved messages begin empty.
            var manager = NotificationManager.FromContext(StartFresh());

            Receive("Storm", "Roads closed", "NEWS");
            var posted = Assert.Single(manager.GetActiveNotifications()).Notification;
            Assert.Equal(AppConstants.NotificationChannelName, posted.ChannelId);
            Assert.Equal("Storm", posted.Extras.GetString(Notification.ExtraTitle));
            Assert.Equal("Roads closed", posted.Extras.GetString(Notification.ExtraText));
            Assert.Equal("NEWS", posted.ContentIntent.Intent.Extras.GetString("type-code"));
            Assert.Equal(typeof(MainActivity), posted.ContentIntent.Intent.Component);
            // The message is also saved, and SettingsViewModel lists it first.
            Assert.Equal("Storm", new SettingsViewModel().SavedMessages[0].Title);

            // A data-only message with a body key still posts a notification with that text, and
            // it replaces the earlier one, since only one stays active.
            new MyFirebaseMessagingService().OnMessageReceived(new RemoteMessage(new Dictionary<string, string> { ["body"] = "Data only" }));
            Assert.Equal("Data only", Assert.Single(manager.GetActiveNotifications()).Notification.Extras.GetString(Notification.ExtraText));

            // Firebase hands every message to the same service.
            var service = new MyFirebaseMessagingService();
            Receive("Storm", "Roads closed", "NEWS", service);
            Receive("Fair", "Roads open", null, service);
            // Only the last message's notification remains, so its intent carries no type code;
            // Extras may then be null, hence the ?. before GetString.
            Assert.Null(Assert.Single(manager.GetActiveNotifications()).Notification.ContentIntent.Intent.Extras?.GetString("type-code"));
        }

        [Fact]
        public void TappingTheNotificationReloadsTheAppOnItsSectionOnce()
        {
            var activity = Droid.Start();
            Receive("Update", "New release", "NEWS");
            // The ContentIntent is the PendingIntent that a tap on the notification sends.
            var tap = NotificationManager.FromContext(activity).GetActiveNotifications().Single().Notification.ContentIntent;

            // Sending it restarts the app with Home at the root and the news page pushed above it.
            tap.Send();
            Assert.IsType<HomeView>(Droid.Nav.RootPage);
            Assert.IsType<NewsView>(Droid.Top);
            // A second send throws, so the intent works only once.
            Assert.Throws<PendingIntent.CanceledException>(() => tap.Send());

            // A second message before the first is tapped: its notification opens its own section.
            Receive("Missing", "New alert", "ALERTS");
            Receive("Update", "Another release", "NEWS");
            // Only the newer NEWS message's notification remains, and it opens news rather than
            // the alerts section of the message before it.
            NotificationManager.FromContext(activity).GetActiveNotifications().Single().Notification.ContentIntent.Send();
            Assert.IsType<NewsView>(Droid.Top);
        }

        [Fact]
        public async Task NewTokenRegistersAndSavesTheInstallationAndALaterTokenUpdatesIt()
        {
            StartFresh();
            // OnNewToken does not wait for registration, so the test polls for the
            // saved-properties file and then gives the write 200 ms more.
            new MyFirebaseMessagingService().OnNewToken("token-1");
            var files = Path.Combine(Droid.Data, "files");
            Droid.WaitFor(() => Directory.Exists(files) && Directory.EnumerateFiles(files).Any());
            Thread.Sleep(200);

            // Starting again reloads the properties from that file, so the asserts below check
            // what was saved, not just what was held in memory.
            Droid.Start();
            var id = (string)Stored["__NHInstallationId"];
            // Tags are stored as one comma-joined string but sent to the hub as an array; a fresh
            // install gets all three.
            Assert.Equal("NEWS,ALERTS,OTHER", Stored["__NHTags"]);
            var installation = AtHub(id);
            Assert.Equal(("gcm", "token-1"), (installation.platform, installation.pushChannel));
            Assert.Equal(new[] { "NEWS", "ALERTS", "OTHER" }, installation.tags);

            // A later token keeps the same installation id and tags and changes only the push
            // channel.
            await new MyFirebaseMessagingService().ManageAzureDeviceInstallation("token-2");
            Assert.Equal(id, Stored["__NHInstallationId"]);
            Assert.Equal("token-2", AtHub(id).pushChannel);
            Assert.Equal(new[] { "NEWS", "ALERTS", "OTHER" }, AtHub(id).tags);

            // A token while the app's user interface is not running updates the same installation.
            Application.Current = null;
            await new MyFirebaseMessagingService().ManageAzureDeviceInstallation("token-3");
            Assert.Equal("token-3", AtHub(id).pushChannel);
        }

        [Fact]
        public async Task RefusedRegistrationIsNotSavedSoARestartCreatesANewId()
        {
            StartFresh();
            // With a key the server does not hold, the PUT is refused with 401, yet the id is
            // already in the in-memory properties.
            await WithHubKey("d3Jvbmc=", () => new MyFirebaseMessagingService().ManageAzureDeviceInstallation("token-x"));
            Assert.True(Stored.ContainsKey("__NHInstallationId"));

            // A restart reloads from disk and the id is gone, so the refused id was never saved.
            Droid.Start();
            Assert.False(Stored.ContainsKey("__NHInstallationId"));
        }

        [Fact]
        public void BackClosesAnOpenPopupFirstThenGoesBack()
        {
            // Starts as a tap with type code "news" would, then taps the Social Media tile on the
            // media tab.
            var activity = Droid.Start("news");
            Droid.TapTile(Droid.Tab(2), "Social Media");

            // The first back press must leave no popup open and NewsView still on top; only the
            // second one pops back to Home.
            activity.OnBackPressed();
            Assert.Empty(Popup.PopupStack);
            Assert.IsType<NewsView>(Droid.Top);
            activity.OnBackPressed();
            Assert.IsType<HomeView>(Droid.Top);
        }

        [Fact]
        public async Task SettingsShowsTheStoredTagsAndUpdateSendsTheChosenOnes()
        {
            StartFresh();
            // Registers first so an installation id and the default tags exist; removing
            // __TagUpdate lets the end of the test show that Update wrote it.
            await new MyFirebaseMessagingService().ManageAzureDeviceInstallation("token-s");
            var id = (string)Stored["__NHInstallationId"];
            Stored.Remove("__TagUpdate");

            Droid.Click(Droid.Nav.RootPage, "Notifications");
            var page = (SettingsView)Droid.Top;
            // The default tags check the first and third boxes. Unchecking the second should drop
            // ALERTS, as the hub's tags show later: NEWS,ALERTS,OTHER becomes NEWS,OTHER.
            Assert.True(page.FindByName<CheckBox>("swType1").IsChecked && page.FindByName<CheckBox>("swType3").IsChecked);
            page.FindByName<CheckBox>("swType2").IsChecked = false;
            // The 401s are counted first because the shared server's log already holds some from
            // earlier tests.
            var refused = Droid.Server.Requests.Count(r => r.EndsWith(" 401"));
            // The key is put back as soon as Click returns, so this relies on Update reading the
            // connection string during the click itself.
            await WithHubKey("d3Jvbmc=", () =>
            {
                Droid.Click(page, "Update");
                return Task.CompletedTask;
            });
            // Waits for the refused PUT, then 200 ms for the app to handle it. After a refusal the
            // page must stay open and the stored tags must be unchanged.
            Droid.WaitFor(() => Droid.Server.Requests.Count(r => r.EndsWith(" 401")) > refused);
            Thread.Sleep(200);
            Assert.Same(page, Droid.Top);
            Assert.Equal("NEWS,ALERTS,OTHER", Stored["__NHTags"]);

            // With the right key, Update succeeds, returns to Home and stores the new tags both
            // locally and at the hub.
            Droid.Click(page, "Update");
            Droid.WaitFor(() => Droid.Top is HomeView);
            Assert.Equal(new[] { "NEWS", "OTHER" }, AtHub(id).tags);
            Assert.Equal("NEWS,OTHER", Stored["__NHTags"]);
            Assert.True(Stored.ContainsKey("__TagUpdate"));

            // Reopened, Settings reflects the stored tags, and Cancel goes back to Home.
            Droid.Click(Droid.Nav.RootPage, "Notifications");
            Assert.False(Droid.Top.FindByName<CheckBox>("swType2").IsChecked);
            Droid.Click(Droid.Top, "Cancel");
            Assert.IsType<HomeView>(Droid.Top);
        }

        [Fact]
        public void SettingsUpdateWithoutAnInstallationChangesNothing()
        {
            StartFresh();
            // Counts the PUTs made so far by any test; an Update without an installation id must
            // add none.
            var asked = Droid.Server.Requests.Count(r => r.StartsWith("PUT"));

            Droid.Click(Droid.Nav.RootPage, "Notifications");
            Droid.Click(Droid.Top, "Update");
            Droid.WaitFor(() => Droid.Top is HomeView);
            Assert.False(Stored.ContainsKey("__NHTags"));
            Assert.Equal(asked, Droid.Server.Requests.Count(r => r.StartsWith("PUT")));
        }

        [Fact]
        public void RecentMessagesShowTheTenNewestFirstAndFiveVersionTapsShowTheInstallationId()
        {
            StartFresh();
            // Seeds an id directly, with no hub registration, for the version label to reveal.
            Stored["__NHInstallationId"] = "inst-7";
            // Eleven messages, one more than the list shows.
            for (var i = 1; i <= 11; i++)
            {
                Receive("Title " + i, "Body " + i);
            }

            Droid.Click(Droid.Nav.RootPage, "Notifications");
            var settings = (SettingsViewModel)Droid.Top.BindingContext;
            // Range(2, 10) yields 2 through 11; reversed, Title 11 comes first, and Title 1 is
            // dropped as the oldest.
            Assert.Equal(Enumerable.Range(2, 10).Reverse().Select(i => "Title " + i), settings.SavedMessages.Select(m => m.Title));
            var version = Droid.Find<Label>(Droid.Top, l => l.Text == "Version 1.0");
            for (var i = 1; i <= 4; i++)
            {
                Droid.Tap(version);
            }
            Assert.Equal("Version 1.0", version.Text);
            Droid.Tap(version);
            Assert.Contains("inst-7", version.Text);
        }
    }
}
