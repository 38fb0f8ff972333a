using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using DORRIVIK.App.Helpers;
using DORRIVIK.App.Models;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DORRIVIK.App.ViewModels
{
    /// <summary>
    /// Settings: the notification tags kept on the hub, the recent push messages and the version.
    /// </summary>
    public class SettingsViewModel : ViewModelBase
    {
        const string TagsKey = "__NHTags";
        const string MessagesKey = "__SavedMessages";
        const string InstallationIdKey = "__NHInstallationId";

        bool _news;
        bool _alerts;
        bool _other;
        List<SavedMessage> _messages;
        string _version;
        int _debugCount;

        public bool NewsSwitch
        {
            get { return _news; }
            set { SetField(ref _news, value); }
        }

        public bool AlertsSwitch
        {
            get { return _alerts; }
            set { SetField(ref _alerts, value); }
        }

        public bool OtherSwitch
        {
            get { return _other; }
            set { SetField(ref _other, value); }
        }

        public List<SavedMessage> SavedMessages
        {
            get { return _messages; }
            set { SetField(ref _messages, value); }
        }

        public string VersionNumber
        {
            get { return _version; }
            set { SetField(ref _version, value); }
        }

        /// <summary>
        /// The switches start from the stored tags (comma-joined, as MainActivity stores them), all
        /// on when none are stored.
        /// </summary>
        public SettingsViewModel()
        {
            // The defaults apply only when no tags key is stored; a stored empty string splits to
            // one empty entry and turns all switches off.
            var tags = new[] { "NEWS", "ALERTS", "OTHER" };
            var stored = GetStored(TagsKey);
            if (stored != null)
            {
                // Trim accepts "NEWS, ALERTS"; Contains is case-sensitive, so "news" leaves News
                // off.
                tags = stored.Split(',').Select(t => t.Trim()).ToArray();
            }
            NewsSwitch = tags.Contains("NEWS");
            AlertsSwitch = tags.Contains("ALERTS");
            OtherSwitch = tags.Contains("OTHER");
            SavedMessages = LoadMessages();
            VersionNumber = "Version " + AppInfo.VersionString;
        }

        /// <summary>
        /// Puts a received message first in Recent Messages, keeps the ten newest and saves the
        /// properties.
        /// </summary>
        public static void SaveMessage(string title, string text)
        {
            var messages = LoadMessages();
            // DateRecvd is text in the current culture's general pattern, e.g. "3/4/2021 2:05:09
            // PM" under en-US.
            messages.Insert(0, new SavedMessage { Title = title, Text = text, DateRecvd = DateTime.Now.ToString("G") });
            // Taking ten after inserting drops the oldest: with ten already saved, the new one
            // pushes the tenth out.
            Application.Current.Properties[MessagesKey] = JsonConvert.SerializeObject(messages.Take(10).ToList());
            // The save is not awaited; this method returns before it completes.
            Application.Current.SavePropertiesAsync();
        }

        /// <summary>
        /// The fifth tap on the version label also shows the installation id.
        /// </summary>
        public Command UpdateDebugCountCommand
        {
            get
            {
                return new Command(() =>
                {
                    // The count is never reset, so only the fifth tap changes the label; later
                    // taps leave it as it is.
                    _debugCount++;
                    if (_debugCount == 5)
                    {
                        // With no id stored the label ends in " - ".
                        VersionNumber = "Version " + AppInfo.VersionString + " - " + GetStored(InstallationIdKey);
                    }
                });
            }
        }

        public Command CancelCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await Application.Current.MainPage.Navigation.PopAsync();
                });
            }
        }

        /// <summary>
        /// Sends the checked tags to the hub; only a 200 stores them and goes back. With no
        /// installation stored nothing changes.
        /// </summary>
        public Command UpdateCommand
        {
            get
            {
                return new Command(async () =>
                {
                    var installationId = GetStored(InstallationIdKey);
                    if (installationId != null)
                    {
                        var tags = new List<string>();
                        if (NewsSwitch) tags.Add("NEWS");
                        if (AlertsSwitch) tags.Add("ALERTS");
                        if (OtherSwitch) tags.Add("OTHER");
                        // platform and pushChannel come from keys this class never writes; missing
                        // ones are sent as JSON null.
                        var installation = new DeviceInstallation
                        {
                            installationId = installationId,
                            platform = GetStored("__platform"),
                            pushChannel = GetStored("__pushChannel"),
                            tags = tags.ToArray()
                        };
                        // Any other status, including the BadRequest that SendInstallationAsync
                        // gives on an exception, leaves the stored tags unchanged and the page
                        // open.
                        if (await SendInstallationAsync(installation) != HttpStatusCode.OK)
                        {
                            return;
                        }
                        var properties = Application.Current.Properties;
                        // Stored comma-joined, the form the constructor splits; with nothing
                        // checked an empty string is stored, which reads back as all off.
                        properties[TagsKey] = string.Join(",", tags);
                        properties["__TagUpdate"] = DateTime.Now.ToString("G");
                        await Application.Current.SavePropertiesAsync();
                    }
                    // Also reached when no installation is stored, so the page closes without
                    // saving anything.
                    await Application.Current.MainPage.Navigation.PopAsync();
                });
            }
        }

        /// <summary>
        /// PUTs the installation to the hub as MainActivity's CreateOrUpdateInstallationAsync does.
        /// </summary>
        private static async Task<HttpStatusCode> SendInstallationAsync(DeviceInstallation installation)
        {
            var connection = new ConnectionStringUtility(AppConstants.ListenConnectionString);
            // Endpoint is joined without a separator, so it has to end with "/" for the hub name
            // to start a path segment.
            var targetUri = connection.Endpoint + AppConstants.NotificationHubName + "/installations/" + installation.installationId + "?api-version=2015-04";
            using (var httpClient = new HttpClient())
            {
                httpClient.DefaultRequestHeaders.Add("Authorization", connection.CreateToken(targetUri));
                try
                {
                    var body = JsonConvert.SerializeObject(installation);
                    var response = await httpClient.PutAsync(targetUri, new StringContent(body, Encoding.UTF8, "application/json"));
                    return response.StatusCode;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                    // Network and serialization failures turn into BadRequest, so the caller
                    // treats them as a refused update.
                    return HttpStatusCode.BadRequest;
                }
            }
        }

        private static string GetStored(string key)
        {
            object value;
            // A missing key and a stored null both give null; other values give their ToString.
            return Application.Current.Properties.TryGetValue(key, out value) ? value?.ToString() : null;
        }

        private static List<SavedMessage> LoadMessages()
        {
            var json = GetStored(MessagesKey);
            // No saved list gives an empty one; stored text that is not valid JSON throws here.
            return json == null ? new List<SavedMessage>() : JsonConvert.DeserializeObject<List<SavedMessage>>(json);
        }
    }
}
