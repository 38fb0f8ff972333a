// Stand-in for Firebase.Messaging (Firebase Cloud Messaging's service and message) and WindowsAzure.Messaging
// (the Notification Hub client, whose calls the head makes itself over HTTP).
using System.Collections.Generic;
using Android.App;
using Android.Content;

namespace Firebase.Messaging
{
    /// <summary>
    /// The service Firebase delivers messages and new tokens to.
    /// </summary>
    public class FirebaseMessagingService : Service
    {
        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }

        public virtual void OnNewToken(string token)
        {
        }
    }

    public class RemoteMessage
    {
        readonly Notification notification;

        public RemoteMessage(IDictionary<string, string> data, Notification notification = null)
        {
            Data = data ?? new Dictionary<string, string>();
            this.notification = notification;
        }

        /// <summary>
        /// The sender.
        /// </summary>
        public string From { get; set; }

        public IDictionary<string, string> Data { get; }

        /// <summary>
        /// The notification part, or null for a data-only message.
        /// </summary>
        public Notification GetNotification()
        {
            return notification;
        }

        public class Notification
        {
            public Notification(string title, string body)
            {
                Title = title;
                Body = body;
            }

            public string Title { get; }

            public string Body { get; }
        }
    }
}

namespace WindowsAzure.Messaging
{
    public class NotificationHub
    {
        public NotificationHub(string notificationHubPath, string connectionString, Context context)
        {
            NotificationHubPath = notificationHubPath;
            ConnectionString = connectionString;
            Context = context;
        }

        public string NotificationHubPath { get; }

        public string ConnectionString { get; }

        public Context Context { get; }
    }
}
