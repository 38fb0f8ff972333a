/*
 * Checks the small rules the screens depend on, each against fixed inputs: HTML cleanup and link
 * removal, date formatting, the fallback date for unreadable alert dates, connection string
 * parsing, the settings switches drawn from stored tags, and an empty link that must open nothing.
 * The last two start the app first, because they read Application.Current and the navigation
 * stack.
 */
using System;
using System.Globalization;
using DORRIVIK.App.Converters;
using DORRIVIK.App.Helpers;
using DORRIVIK.App.Models;
using DORRIVIK.App.ViewModels;
using Xunit;

namespace DORRIVIK.App.Tests
{
    /// <summary>The rules the screens rest on.</summary>
    public class RuleTests
    {
        [Fact]
        public void KenticoHelperStripsTagsAndRemovesOnlyTheLinkTags()
        {
            // StripHTML trims the leading space and trailing newline, drops every tag, and decodes
            // the ampersand entity into a plain ampersand.
            Assert.Equal("Main & 1st street", KenticoHelper.StripHTML(" <p>Main &amp; <b>1st</b> street</p>\n"));
            // RemoveLinks matches the anchor tags whatever their case and drops only them, so the
            // link text and the bold tag inside it stay.
            Assert.Equal("<p>See the <b>map</b>.</p>", KenticoHelper.RemoveLinks("<p>See <A HREF='https://x.example'>the <b>map</b></a>.</p>"));
            // Null gives an empty string, not null, for both helpers.
            Assert.Equal("", KenticoHelper.StripHTML(null));
            Assert.Equal("", KenticoHelper.RemoveLinks(null));
        }

        [Fact]
        public void DateTimeConverterFormatsDatesAndDateTextAndKeepsOtherText()
        {
            var converter = new DateTimeConverter();
            // The local function fixes the target type and the invariant culture, so each assert
            // varies only the value.
            object Convert(object value) => converter.Convert(value, typeof(string), null, CultureInfo.InvariantCulture);

            // A DateTime and date text with a time part give the same long form; the time is
            // dropped.
            Assert.Equal("November 30, 2026", Convert(new DateTime(2026, 11, 30)));
            Assert.Equal("November 30, 2026", Convert("2026-11-30T09:00:00"));
            // Text that is not a date comes back unchanged, and null becomes an empty string.
            Assert.Equal("soon", Convert("soon"));
            Assert.Equal("", Convert(null));
        }

        [Fact]
        public void AlertWithAnUnreadableMissingDateSortsAsTheOldest()
        {
            // An unparsable MissingDate maps to DateTime.MinValue, which puts such alerts last
            // when sorted newest first.
            Assert.Equal(DateTime.MinValue, new DORRIVIKAlert { MissingDate = "unknown" }.MissingDateAsDateTime);
            Assert.Equal(new DateTime(2026, 11, 20), new DORRIVIKAlert { MissingDate = "2026-11-20" }.MissingDateAsDateTime);
        }

        [Fact]
        public void ConnectionStringGivesAnEndpointEndingInSlashWithSbTurnedIntoHttps()
        {
            var hub = new ConnectionStringUtility("Endpoint=sb://ns.servicebus.windows.net;SharedAccessKeyName=Listen;SharedAccessKey=a2V5==");

            // The sb scheme becomes https and a trailing slash is added to the host.
            Assert.Equal("https://ns.servicebus.windows.net/", hub.Endpoint);
            Assert.Equal(("Listen", "a2V5=="), (hub.SasKeyName, hub.SasKeyValue));
            // An http endpoint that already ends in a slash keeps its scheme and gets no second
            // slash.
            Assert.Equal("http://127.0.0.1:5080/", new ConnectionStringUtility("Endpoint=http://127.0.0.1:5080/;SharedAccessKeyName=a;SharedAccessKey=b").Endpoint);
        }

        [Fact]
        public void SettingsSwitchesFollowTheStoredTagsAndAreAllOnWithoutThem()
        {
            // Start must come first, because Application.Current is null until the app exists.
            Droid.Start();
            var properties = Xamarin.Forms.Application.Current.Properties;
            // With the tags key removed, every switch defaults to on.
            properties.Remove("__NHTags");
            var none = new SettingsViewModel();
            // The first model keeps all switches on after the key is set here, which shows the
            // tags are read when a model is constructed.
            properties["__NHTags"] = "ALERTS";
            var alerts = new SettingsViewModel();

            Assert.Equal((true, true, true), (none.NewsSwitch, none.AlertsSwitch, none.OtherSwitch));
            Assert.Equal((false, true, false), (alerts.NewsSwitch, alerts.AlertsSwitch, alerts.OtherSwitch));
        }

        [Fact]
        public void EmptyLinkOpensNothing()
        {
            Droid.Start();
            // An empty link pushes no page, so only the root page stays on the stack.
            new TabsViewModel().GoWebCommand.Execute("");

            Assert.Single(Droid.Nav.Navigation.NavigationStack);
        }
    }
}
