using System;

namespace DORRIVIK.App.Helpers
{
    public static class AppConstants
    {
        public static readonly string NotificationChannelName = "DORRIVIKNotifications";

        public static readonly string NotificationHubName = "dorrivik-hub";

        /// <summary>
        /// The hub's listen connection string: DORRIVIK_NH_CONNECTION when set, else a placeholder
        /// (the real key is not kept in the source).
        /// </summary>
        public static string ListenConnectionString
        {
            get
            {
                var fromEnvironment = Environment.GetEnvironmentVariable("DORRIVIK_NH_CONNECTION");
                if (!String.IsNullOrEmpty(fromEnvironment))
                {
                    return fromEnvironment;
                }
                return "Endpoint=sb://dorrivik-ns.servicebus.windows.net/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=PLACEHOLDER-LISTEN-KEY";
            }
        }
    }
}
