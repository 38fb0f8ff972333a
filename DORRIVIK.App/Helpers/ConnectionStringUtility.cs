using System;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace DORRIVIK.App.Helpers
{
    /// <summary>
    /// Reads an Azure Notification Hubs connection string and signs requests with its key.
    /// </summary>
    public class ConnectionStringUtility
    {
        /// <summary>
        /// The endpoint with sb:// turned into https://, always ending in "/".
        /// </summary>
        public string Endpoint { get; }
        public string SasKeyName { get; }
        public string SasKeyValue { get; }

        public ConnectionStringUtility(string connectionString)
        {
            foreach (var part in connectionString.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Split at the first '=' only: a base64 key may end in '='.
                int eq = part.IndexOf('=');
                if (eq < 0)
                {
                    continue;
                }
                var name = part.Substring(0, eq).Trim();
                var value = part.Substring(eq + 1).Trim();
                if (name == "Endpoint")
                {
                    if (value.StartsWith("sb://", StringComparison.OrdinalIgnoreCase))
                    {
                        value = "https://" + value.Substring("sb://".Length);
                    }
                    Endpoint = value.EndsWith("/") ? value : value + "/";
                }
                else if (name == "SharedAccessKeyName")
                {
                    SasKeyName = value;
                }
                else if (name == "SharedAccessKey")
                {
                    SasKeyValue = value;
                }
            }
        }

        /// <summary>
        /// A shared access signature for the URI, valid for one hour.
        /// </summary>
        public string CreateToken(string targetUri)
        {
            var sr = WebUtility.UrlEncode(targetUri.ToLowerInvariant());
            var expiry = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 3600;
            var stringToSign = sr + "\n" + expiry;
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(SasKeyValue)))
            {
                var signature = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(stringToSign)));
                var sig = WebUtility.UrlEncode(signature);
                return $"SharedAccessSignature sr={sr}&sig={sig}&se={expiry}&skn={SasKeyName}";
            }
        }
    }
}
