using Xamarin.Forms;

namespace DORRIVIK.App.Models
{
    public class JobOpening
    {
        public string PositionTitle { get; set; }
        public string PostDates { get; set; }
        public string Salary { get; set; }
        public string JobImage { get; set; }
        public string JobApplyUrl { get; set; }

        /// <summary>
        /// HTML.
        /// </summary>
        public string JobDescription { get; set; }

        /// <summary>
        /// The title as heading, then the description.
        /// </summary>
        public HtmlWebViewSource ContentAsHtml
        {
            get
            {
                // Title and description go in as they are, so markup in the title renders as HTML;
                // every read builds a new source.
                return new HtmlWebViewSource
                {
                    Html = $"<html><body><h1>{PositionTitle}</h1>{JobDescription}</body></html>"
                };
            }
        }
    }
}
