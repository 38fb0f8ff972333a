using System;
using System.Globalization;
using DORRIVIK.App.Helpers;

namespace DORRIVIK.App.Models
{
    /// <summary>
    /// One missing person alert of the alerts feed.
    /// </summary>
    public class DORRIVIKAlert
    {
        public string DocumentId { get; set; }
        public string FullName { get; set; }
        public string Location { get; set; }

        /// <summary>
        /// Text, e.g. "2026-11-02".
        /// </summary>
        public string MissingDate { get; set; }
        public string Race { get; set; }
        public string Age { get; set; }
        public string Height { get; set; }
        public string Weight { get; set; }
        public string EyeColor { get; set; }
        public string HairColor { get; set; }

        /// <summary>
        /// HTML.
        /// </summary>
        public string Details { get; set; }
        public string PersonImageUrl { get; set; }
        public bool IsFound { get; set; }
        public bool IsEndangered { get; set; }

        /// <summary>
        /// MissingDate parsed with the invariant culture; DateTime.MinValue when it does not parse.
        /// </summary>
        public DateTime MissingDateAsDateTime
        {
            get
            {
                DateTime date;
                if (DateTime.TryParse(MissingDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                {
                    return date;
                }
                return DateTime.MinValue;
            }
        }

        public string CleanDetails
        {
            get { return KenticoHelper.StripHTML(Details); }
        }

        public string CardHeader
        {
            get { return "ENDANGERED MISSING PERSON"; }
        }
    }
}
