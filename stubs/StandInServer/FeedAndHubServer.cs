// Stand-in for the agency's feed API (https://webapps.agency.example/Passthru/api) and for
// Azure Notification Hubs' installation call (PUT /{hub}/installations/{id}), served from one
// HttpListener on 127.0.0.1 so the app and the tests have both outside servers locally.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace StandInServer
{
    public class FeedAndHubServer : IDisposable
    {
        private const string FeedPrefix = "/Passthru/api/";
        private readonly string _feedsFolder;
        private readonly string _keyName;
        private readonly string _key;
        private readonly ConcurrentDictionary<string, string> _installations = new ConcurrentDictionary<string, string>();
        private readonly ConcurrentQueue<string> _requests = new ConcurrentQueue<string>();
        private HttpListener _listener;

        public FeedAndHubServer(string feedsFolder, string notificationHubConnectionString)
        {
            _feedsFolder = Path.GetFullPath(feedsFolder);
            var parts = Pairs(notificationHubConnectionString ?? "", ';');
            parts.TryGetValue("SharedAccessKeyName", out _keyName);
            parts.TryGetValue("SharedAccessKey", out _key);
        }

        /// <summary>Splits "a=b{separator}c=d" into a dictionary (values keep any '=').</summary>
        private static Dictionary<string, string> Pairs(string text, char separator)
        {
            var result = new Dictionary<string, string>();
            foreach (var pair in text.Split(separator))
            {
                var eq = pair.IndexOf('=');
                if (eq > 0)
                {
                    result[pair.Substring(0, eq).Trim()] = pair.Substring(eq + 1).Trim();
                }
            }
            return result;
        }

        public int Port { get; private set; }

        public string BaseUrl => $"http://127.0.0.1:{Port}/";

        /// <summary>Installation id -> the JSON body last PUT for it.</summary>
        public IReadOnlyDictionary<string, string> Installations => _installations;

        /// <summary>Every request's log line, oldest first.</summary>
        public IReadOnlyCollection<string> Requests => _requests;

        public void Start(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            _listener = new HttpListener();
            _listener.Prefixes.Add(BaseUrl);
            _listener.Start();
            Task.Run(Loop);
        }

        public void Stop()
        {
            _listener?.Close();
            _listener = null;
        }

        public void Dispose() => Stop();

        private async Task Loop()
        {
            var listener = _listener;
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;   // listener stopped
                }
                var request = context.Request;
                var response = context.Response;
                var path = request.Url.AbsolutePath;
                var segments = path.Trim('/').Split('/');
                try
                {
                    if (request.HttpMethod == "GET" && path.StartsWith(FeedPrefix))
                    {
                        ServeFeed(path.Substring(FeedPrefix.Length), response);
                    }
                    else if (request.HttpMethod == "PUT" && segments.Length == 3 && segments[1] == "installations")
                    {
                        PutInstallation(request, segments[2], response);
                    }
                    else
                    {
                        response.StatusCode = 404;
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                    response.StatusCode = 500;
                }
                var line = $"{request.HttpMethod} {path} {response.StatusCode}";
                _requests.Enqueue(line);
                Console.WriteLine(line);
                response.Close();
            }
        }

        private void ServeFeed(string feedPath, HttpListenerResponse response)
        {
            var file = Path.GetFullPath(Path.Combine(_feedsFolder, Uri.UnescapeDataString(feedPath) + ".json"));
            if (!file.StartsWith(_feedsFolder + Path.DirectorySeparatorChar) || !File.Exists(file))
            {
                response.StatusCode = 404;
                return;
            }
            var bytes = File.ReadAllBytes(file);
            response.StatusCode = 200;
            response.ContentType = "application/json; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        private void PutInstallation(HttpListenerRequest request, string id, HttpListenerResponse response)
        {
            if (!IsSignatureValid(request.Headers["Authorization"], request.Url.AbsoluteUri))
            {
                response.StatusCode = 401;
                return;
            }
            var body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            // Stores the body as sent without parsing it; the real Notification Hubs service
            // validates an installation and answers 400 Bad Request when it cannot.
            _installations[id] = body;
            Console.WriteLine($"installation {id}: {body}");
            response.StatusCode = 200;
        }

        /// <summary>
        /// Checks "SharedAccessSignature sr=..&amp;sig=..&amp;se=..&amp;skn=..": key name, expiry, the
        /// HMAC-SHA256 of the sr as sent plus "\n" plus se, and that sr covers the requested URL.
        /// </summary>
        private bool IsSignatureValid(string header, string requestedUrl)
        {
            const string scheme = "SharedAccessSignature ";
            if (_keyName == null || _key == null || header == null || !header.StartsWith(scheme))
            {
                return false;
            }
            var fields = Pairs(header.Substring(scheme.Length), '&');
            var sr = fields.GetValueOrDefault("sr", "");
            var se = fields.GetValueOrDefault("se", "");
            var hash = HMACSHA256.HashData(Encoding.UTF8.GetBytes(_key), Encoding.UTF8.GetBytes(sr + "\n" + se));
            return fields.GetValueOrDefault("skn") == _keyName
                && long.TryParse(se, out var expiry) && expiry > DateTimeOffset.UtcNow.ToUnixTimeSeconds()
                && WebUtility.UrlDecode(fields.GetValueOrDefault("sig", "")) == Convert.ToBase64String(hash)
                && sr.Length > 0 && requestedUrl.ToLowerInvariant().StartsWith(WebUtility.UrlDecode(sr));
        }
    }
}
