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
            Assert.Equal("Main & 1st street", KenticoHelper.StripHTML(" <p>Main &amp; <b>1st</b> street</p>\n"));
            Assert.Equal("<p>See the <b>map</b>.</p>", KenticoHelper.RemoveLinks("<p>See <A HREF='https://x.example'>the <b>map</b></a>.</p>"));
            Assert.Equal("", KenticoHelper.StripHTML(null));
            Assert.Equal("", KenticoHelper.RemoveLinks(null));
        }

        [Fact]
        public void DateTimeConverterFormatsDatesAndDateTextAndKeepsOtherText()
        {
            var converter = new DateTimeConverter();
            object Convert(object value) => converter.Convert(value, typeof(string), null, CultureInfo.InvariantCulture);

            Assert.Equal("November 30, 2026", Convert(new DateTime(2026, 11, 30)));
            Assert.Equal("November 30, 2026", Convert("2026-11-30T09:00:00"));
            Assert.Equal("soon", Convert("soon"));
            Assert.Equal("", Convert(null));
        }

        [Fact]
        public void AlertWithAnUnreadableMissingDateSortsAsTheOldest()
        {
            Assert.Equal(DateTime.MinValue, new DORRIVIKAlert { MissingDate = "unknown" }.MissingDateAsDateTime);
            Assert.Equal(new DateTime(2026, 11, 20), new DORRIVIKAlert { MissingDate = "2026-11-20" }.MissingDateAsDateTime);
        }

        [Fact]
        public void EmptyLinkOpensNothing()
        {
            Droid.Start();
            new TabsViewModel().GoWebCommand.Execute("");

            Assert.Single(Droid.Nav.Navigation.NavigationStack);
        }
    }
}
