using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace DORRIVIK.App.Helpers
{
    /// <summary>
    /// Reads the agency's feed API.
    /// </summary>
    public static class APIHandler
    {
        const string FeedBase = "https://webapps.agency.example/Passthru/api";

        private static readonly HttpClient client = new HttpClient();

        /// <summary>
        /// GETs the URL and returns the body; a failed status throws. When DORRIVIK_PASSTHRU_URL is
        /// set, it replaces the feed API's base address at the start of the URL.
        /// </summary>
        public static async Task<string> GetFeedAsync(string url)
        {
            var passthru = Environment.GetEnvironmentVariable("DORRIVIK_PASSTHRU_URL");
            if (!String.IsNullOrEmpty(passthru) && url.StartsWith(FeedBase, StringComparison.Ordinal))
            {
                url = passthru + url.Substring(FeedBase.Length);
            }

            var response = await client.GetAsync(url);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStringAsync();
        }
    }
}
