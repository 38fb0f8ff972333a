/*
 * Starts the Xamarin.Forms app, routes push notifications to it and registers the device for push.
 * MainActivity creates the notification channel, then starts Forms. It reads a "type-code" extra
 * from the launching intent and passes it to App. MyFirebaseMessagingService shows each incoming
 * message as a notification whose tap intent carries that type-code back to MainActivity, through
 * OnCreate or OnNewIntent. When Firebase issues a token, the service stores installation details
 * in the Forms application properties. It then registers the device with Azure Notification Hubs
 * through a signed HTTP PUT.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using System.Linq;
using Android.Util;
using Android.Views;
using Rg.Plugins.Popup;
using DORRIVIK.App.Models;
using Android.Content;
using AndroidX.Core.App;
using System.Net.Http;
using DORRIVIK.App.Helpers;
using DORRIVIK.App.ViewModels;
using Newtonsoft.Json;
using System.Text;
using System.Threading.Tasks;
using System.Net;
using WindowsAzure.Messaging;
using Firebase.Messaging;

namespace DORRIVIK.App.Droid
{
    /// <summary>
    /// SingleTop with the ClearTop flag set in SendNotification sends a notification tap to an
    /// existing top instance through OnNewIntent instead of creating a new activity. The declared
    /// configuration changes keep rotation and screen-size changes from recreating it.
    /// </summary>
    [Activity(Label = "TeamDORRIVIK", Icon = "@mipmap/ic_launcher", Theme = "@style/MyTheme.Splash", MainLauncher = true, LaunchMode = LaunchMode.SingleTop, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, ScreenOrientation = ScreenOrientation.Portrait)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        public const string TAG = "DORRIVIK_Debug";

        internal static readonly string CHANNEL_ID = AppConstants.NotificationChannelName;

        protected override void OnCreate(Bundle savedInstanceState)
        {

            Log.Debug(TAG, "MainActivity.OnCreate Start");
            // Both layout resources are assigned before base.OnCreate, which is where
            // FormsAppCompatActivity takes them up.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;
            string messageType = string.Empty;


            base.OnCreate(savedInstanceState);
            Popup.Init(this);
            // Only the "type-code" extra is read. If it is absent, messageType stays empty and the
            // parameterless App is loaded.
            if (Intent.Extras != null)
            {
                Log.Debug(TAG, "Intent is not null");
                foreach (var key in Intent.Extras.KeySet())
                {
                    if(key == "type-code")
                    {
                        var value = Intent.Extras.GetString(key);
                        messageType = value;
                        Log.Debug(TAG, "Key: {0} Value: {1}", key, value);
                    }
                }

            }
            else
            {
                Log.Debug(TAG, "Intent is null");
            }
            // Posting to a channel on Android 8 and later requires the channel to exist, so it is
            // created on every launch.
            CreateNotificationChannel();

            // From Android 9, content is laid out so it never extends into a display cutout.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.P)
                Window.Attributes.LayoutInDisplayCutoutMode = LayoutInDisplayCutoutMode.Never;

            // Forms.Init must run before LoadApplication and before any App is constructed.
            Xamarin.Forms.Forms.Init(this, savedInstanceState);
            FFImageLoading.Forms.Platform.CachedImageRenderer.Init(true);
            LoadApplication(string.IsNullOrEmpty(messageType) ?  new App() : new App(messageType));
        }

        private void CreateNotificationChannel()
        {
            // Notification channels exist only from Android 8 (API O). Older versions post
            // notifications without one.
            if (Build.VERSION.SdkInt < BuildVersionCodes.O)
            {
                return;
            }

            // NotificationChannel
            var channelName = AppConstants.NotificationChannelName;
            var channelDescription = string.Empty;
            // The same constant serves as both channel id and visible name.
            // MainActivity.CHANNEL_ID holds that value, so the builder in SendNotification targets
            // this channel.
            var channel = new NotificationChannel(channelName, channelName, NotificationImportance.Default)
            {
                Description = channelDescription
            };
            var notificationManager = (NotificationManager)GetSystemService(Android.Content.Context.NotificationService);
            notificationManager.CreateNotificationChannel(channel);
        }

        public override void OnBackPressed()
        {
            // Rg.Plugins.Popup handles the back press for any open popup, and the normal activity
            // back handling is passed in for when none is open.
            Popup.SendBackPressed(base.OnBackPressed);
        }

        /// <summary>
        /// A tap on a notification while this activity is already on top arrives here rather than
        /// in OnCreate.
        /// </summary>
        protected override void OnNewIntent(Intent intent)
        {
            Log.Debug(TAG, "MainActivity.OnNewIntent");
            string messageType = string.Empty;
            if (intent.Extras != null)
            {
                Log.Debug(TAG, "Intent is not null");
                if (intent.Extras != null)
                {
                    foreach (var key in intent.Extras.KeySet())
                    {
                        if(key == "type-code")
                        {
                            var value = intent.Extras.GetString(key);
                            Log.Debug(TAG, "Key: {0} Value: {1}", key, value);
                            // A new App is loaded for each type-code found. An intent without one
                            // leaves the running app as it is.
                            LoadApplication(new App(value));
                        }
                    }
                    
                }
            }

            base.OnNewIntent(intent);
        }
    }





    [Service]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class MyFirebaseMessagingService : FirebaseMessagingService
    {
        public const string TAG = "DORRIVIK_Debug";

        NotificationHub hub;
        // typeCode is a field, so it is cleared at the start of each message; one that carries no
        // "type-code" opens no section.
        string typeCode = string.Empty;

        // A message with a notification payload takes its body and title from that payload and its
        // type-code from the data map. A data-only message uses its first data value as the body,
        // an empty title and no type-code.
        public override void OnMessageReceived(RemoteMessage message)
        {
            Log.Debug(TAG, "Start OnMessageRecvd");
            Log.Debug(TAG, "From: " + message.From);
            var messageBody = "";
            var title = "";
            typeCode = string.Empty;

            base.OnMessageReceived(message);
            if(message.GetNotification() != null)
            {
                Log.Debug(TAG, "Notification Message Body: " + message.GetNotification().Body);
                messageBody = message.GetNotification().Body;
                title = message.GetNotification().Title;

                if(message.Data != null)
                {
                    if (message.Data.ContainsKey("type-code"))
                    {
                       typeCode = message.Data["type-code"];
                    }
                }

                SendNotification(messageBody, title);
            }
            else
            {
                Log.Debug(TAG, "message.GetNotification() is null");
                // Both branches end in SendNotification, which reads the typeCode field set above.
                // The field must therefore be assigned before that call.
                messageBody = message.Data.Values.First();

               SendNotification(messageBody, title);
            }
            Log.Debug(TAG, "typeCode " + typeCode);

        }

        // Builds and posts the system notification, then stores the title and body through
        // SettingsViewModel.SaveMessage.
        void SendNotification(string messageBody, string messageTitle)
        {
            Log.Debug(TAG, "Start SendNotification");
            var intent = new Intent(this, typeof(MainActivity));
            // With MainActivity's SingleTop launch mode, ClearTop brings back the existing
            // instance instead of stacking another one.
            intent.AddFlags(ActivityFlags.ClearTop);
            if (!string.IsNullOrEmpty(typeCode))
            {
                intent.PutExtra("type-code", typeCode);
            }

            // Request code 0 means all notifications share one pending intent slot, so UpdateCurrent
            // puts this message's extras on it; with OneShot, once tapped it cannot fire again.
            var pendingIntent = PendingIntent.GetActivity(this, 0, intent, PendingIntentFlags.OneShot | PendingIntentFlags.UpdateCurrent);

            var notificationBuilder = new NotificationCompat.Builder(this, MainActivity.CHANNEL_ID)
                                      .SetContentTitle(messageTitle)
                                      .SetSmallIcon(Resource.Drawable.smalliconnotification)
                                      .SetContentText(messageBody)
                                      .SetAutoCancel(true)
                                      .SetShowWhen(false)
                                      .SetContentIntent(pendingIntent);

            var notificationManager = NotificationManager.FromContext(this);
            // Every message is posted with notification id 0, so each new message replaces the
            // previous one in the shade rather than adding another.
            notificationManager.Notify(0, notificationBuilder.Build());
            SettingsViewModel.SaveMessage(messageTitle, messageBody);
            Log.Debug(TAG, "End SendNotification");
        }


        // Firebase calls this when it issues or refreshes the device token, and every new token is
        // re-registered.
        public override void OnNewToken(string token)
        {
            Log.Debug(TAG, "FCM token: " + token);
            SendRegistrationToServer(token);
        }


        void SendRegistrationToServer(string token)
        {
            Android.Util.Log.Info(TAG, "Beginning SendRegToServer");

            // Register device with Azure Notification Hub using the token from FCM
            hub = new NotificationHub(AppConstants.NotificationHubName, AppConstants.ListenConnectionString, this);

            Android.Util.Log.Info(TAG, "Hub created.");
            // Registration runs off the calling thread; exceptions thrown inside it, including the
            // rethrow below, are logged when it fails.
            Task.Run(() => ManageAzureDeviceInstallation(token)).ContinueWith(t => Android.Util.Log.Error(TAG, $"Registration failed: {t.Exception}"), TaskContinuationOptions.OnlyOnFaulted);
        }


        // On the first run this creates a GUID installation id and fixed tags and stores them in
        // the application properties. On later runs it reuses the stored id and tags and only
        // replaces the push channel with the new token. Either way the installation is then sent
        // to the hub.
        public async Task ManageAzureDeviceInstallation(string token)
        {
            string installationId = null;
            DeviceInstallation di = new DeviceInstallation();
            // A token can arrive while the app's user interface is not running; Forms is then
            // started with a plain application, which reads and saves the same stored properties.
            if (Xamarin.Forms.Application.Current == null)
            {
                Xamarin.Forms.Forms.Init(this, null);
                Xamarin.Forms.Application.Current = new Xamarin.Forms.Application();
            }
            var settings = Xamarin.Forms.Application.Current.Properties;
            Android.Util.Log.Info(TAG, "Begin Azure installation");

            if (!settings.ContainsKey("__NHInstallationId"))
            {
                Android.Util.Log.Info(TAG, "No settings found, creating.");

                installationId = System.Guid.NewGuid().ToString();
                // Stored as the single string "NEWS,ALERTS,OTHER". The split in the else branch
                // turns it back into three tags.
                var tags = new[] { "NEWS", "ALERTS", "OTHER" };
                settings.Add("__NHInstallationId", installationId);
                settings.Add("__NHTags", string.Join(",", tags));
                // Records the local time of the first setup in the current culture's general date
                // format.
                settings.Add("__TagUpdate", DateTime.Now.ToString("G"));
                settings.Add("__pushChannel", token);
                settings.Add("__platform", "gcm");

                di.installationId = installationId;
                di.tags = tags;
                di.platform = "gcm";
                di.pushChannel = token;
            }
            else
            {
                try
                {
                    Android.Util.Log.Info(TAG, "Settings found updating token info");
                    settings["__pushChannel"] = token;

                    di.installationId = settings["__NHInstallationId"].ToString();
                    // The stored tags were saved as one comma-joined string, so they are split back
                    // into separate tags.
                    di.tags = settings["__NHTags"].ToString().Split(',');
                    di.platform = "gcm";
                    di.pushChannel = token;
                    installationId = di.installationId;
                    Android.Util.Log.Info(TAG, "Install ID: " + di.installationId + ", tags: " + string.Join(",", di.tags) + ", platform: " + di.platform + ", pushChannel: " + di.pushChannel);
                }
                catch (Exception e)
                {
                    Android.Util.Log.Error(TAG, "Error retrieving settings info: " + e.Message);
                    throw;
                }
            }

            Android.Util.Log.Info(TAG, "Attempting to send installation via web api.");
            var statusCode = await CreateOrUpdateInstallationAsync(di, AppConstants.NotificationHubName, AppConstants.ListenConnectionString);

            // Only 200 counts as success. Any other code is logged as a failure, including the
            // BadRequest returned for a missing id or a request that threw.
            if (statusCode != HttpStatusCode.OK)
                Android.Util.Log.Error(TAG, $"Registration failed. Code: {statusCode} Installation Id: {installationId}");
            else
            {
                Android.Util.Log.Info(TAG, "Registration successful using installation Id : " + installationId);
                // Properties are written to storage only after a successful registration. A failed
                // attempt leaves the new values unsaved, so the next token runs the same path
                // again.
                await Xamarin.Forms.Application.Current.SavePropertiesAsync();
            }
        }

        // Sends the installation to the hub's REST endpoint and returns the response status. For
        // hub "hub1" and id "abc", the part after the endpoint is
        // "hub1/installations/abc?api-version=2015-04".
        private async Task<HttpStatusCode> CreateOrUpdateInstallationAsync(DeviceInstallation deviceInstallation, string hubName, string listenConnectionString)
        {
            // Without an id there is no installation URI to build, so it fails at once without any
            // network call.
            if (deviceInstallation.installationId == null)
            {
                return HttpStatusCode.BadRequest;
            }

            // Parse the connection string.
            var connectionSaSUtil = new ConnectionStringUtility(listenConnectionString);

            // Create the relative Uri of the target installation.
            var relativeUri = $"installations/{deviceInstallation.installationId}?";

            // Append the required API version.
            var apiVersion = "api-version=2015-04";

            string targetUri = connectionSaSUtil.Endpoint + hubName + "/" + relativeUri + apiVersion;
            Android.Util.Log.Info(TAG, "Install uri: " + targetUri);

            // Get the Sas token using the Shared Key (on the Connection String) and the target Uri.
            string sasToken = connectionSaSUtil.CreateToken(targetUri);
            Android.Util.Log.Info(TAG, "SaS token created.");


            // Create the HTTP client and the body of the request.
            using (var httpClient = new HttpClient())
            {
                // The body is the Json.NET serialization of the DeviceInstallation: its id, tags,
                // platform "gcm" and push channel token.
                var body = JsonConvert.SerializeObject(deviceInstallation);
                Android.Util.Log.Info(TAG, "installation json: " + body);

                // Add the Sas token to the Authorization header on the HTTP client.
                httpClient.DefaultRequestHeaders.Add("Authorization", sasToken);


                try
                {
                    // Create the HTTP PUT request to create the installation
                    var responseMessage = await httpClient.PutAsync(targetUri, new StringContent(body, Encoding.UTF8, "application/json"));

                    Android.Util.Log.Info(TAG, $"response status code: {responseMessage.StatusCode}");
                    return responseMessage.StatusCode;
                }
                catch (Exception ex)
                {
                    Android.Util.Log.Error(TAG, $"Installation failed: {ex}");
                    return HttpStatusCode.BadRequest;
                }
            }
        }
    }
}
