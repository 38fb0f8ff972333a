using System;
using System.Net;
using System.Text.RegularExpressions;

namespace DORRIVIK.App.Helpers
{
    /// <summary>
    /// Cleans the HTML that the CMS (Kentico) puts in its feeds.
    /// </summary>
    public static class KenticoHelper
    {
        /// <summary>
        /// The text without tags, entities decoded and trimmed; null gives "".
        /// </summary>
        public static string StripHTML(string html)
        {
            if (html == null)
            {
                return String.Empty;
            }
            var text = Regex.Replace(html, "<[^>]*>", String.Empty);
            return WebUtility.HtmlDecode(text).Trim();
        }

        /// <summary>
        /// The HTML with every &lt;a …&gt; and &lt;/a&gt; tag removed, the link text kept; null gives "".
        /// </summary>
        public static string RemoveLinks(string html)
        {
            if (html == null)
            {
                return String.Empty;
            }
            return Regex.Replace(html, @"<a\b[^>]*>|</a\s*>", String.Empty, RegexOptions.IgnoreCase);
        }
    }
}
