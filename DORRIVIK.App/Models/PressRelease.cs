/*
 * Holds one press release read from JSON, with each attribute mapping an API field name onto a
 * property, plus display-only values that other code assigns. ContentAsHtml wraps Title and
 * Content in a themed HTML page for a web view, taking its colors from the application's
 * resources. CleanContent returns the same Content as plain text.
 */
using Newtonsoft.Json;
using System;
using DORRIVIK.App.Helpers;
using Xamarin.Forms;

namespace DORRIVIK.App.Models
{
    public class PressRelease
    {
        [JsonProperty("PressReleaseTitle")]
        public string Title { get; set; }
        [JsonProperty("PressReleaseSummary")]
        public string Description { get; set; }

        [JsonProperty("PressReleaseText")]
        public string Content { get; set; }

        [JsonProperty("DocumentGUID")]
        public string DocumentGuid { get; set; }

        [JsonProperty("DocumentLastPublished")]
        public string PublishedDate { get; set; }

        [JsonProperty("dorrivikPressReleaseLocationCityStateZip")]
        public string Location { get; set; }

        [JsonProperty("PressReleaseUri")]
        public string ArticleUri { get; set; }
        public bool IsDetailView { get; set; }

        [JsonProperty("NodeAliasPath")]
        public string ArticlePath { get; set; }

        [JsonProperty("ArticleImageUri")]
        public string ArticleImageUri { get; set; }

        [JsonProperty("NewsArticleImage")]
        public string NewsArticleImage { get; set; }
        public ImageSource NewsImage { get; set; }
        public string CleanDescription { get; set; }

        /// <summary>
        /// A new HtmlWebViewSource is built on every read, so theme changes show up the next time
        /// the page is displayed.
        /// </summary>
        public HtmlWebViewSource ContentAsHtml
        {
            get
            {
                var htmlSource = new HtmlWebViewSource();
                // The casts throw if either resource key is missing or does not hold a Color.
                var bgColor = (Color)Application.Current.Resources["CardBgColor"];
                var textColor = (Color)Application.Current.Resources["CardTextColor"];
                string bgColorHex = GetHexString(bgColor);
                string textColorHex = GetHexString(textColor);
                string bgText = $"background-color: {bgColorHex}; color: {textColorHex};";
                // Links are stripped only from Content; Title is inserted as it stands.
                var returnHtml = KenticoHelper.RemoveLinks(this.Content);

                // The theme colors are applied through an inline style on the body.
                string bodyContent = $"<body style='{bgText}'>";
                bodyContent += $"<h1>{this.Title}</h1><br/>";
                bodyContent += $"<p>{returnHtml}</p></body>";

                // This replaces the site's link color with the card text color.
                bodyContent = bodyContent.Replace("#005a95", textColorHex);

                htmlSource.Html = $"<html>{bodyContent}</html>";

                return htmlSource;
            }
        }

        public string CleanContent
        {
            get
            {
                return KenticoHelper.StripHTML(this.Content);
            }
        }

        /// <summary>
        /// Color channels are doubles from 0 to 1, and scaling by 255 truncates them, so an R of
        /// 0.5 becomes 127, written as "7F". Alpha is dropped.
        /// </summary>
        public string GetHexString(Color color)
        {
            int red = (int)(color.R * 255);
            int green = (int)(color.G * 255);
            int blue = (int)(color.B * 255);
            return $"#{red:X2}{green:X2}{blue:X2}";
        }
    }
}
