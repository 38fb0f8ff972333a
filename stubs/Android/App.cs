// Stand-in for Android's Android.App: activities and how they are started, services, the manifest attributes,
// notifications, notification channels and pending intents.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Service.Notification;
using Android.Util;
using Android.Views;

namespace Android.App
{
    public class Activity : Context
    {
        /// <summary>
        /// The activity last created through Instrumentation: the one on screen.
        /// </summary>
        internal static Activity Running;

        public Intent Intent { get; set; }

        public Window Window { get; } = new Window();

        /// <summary>
        /// True once the activity's own back handling has closed it.
        /// </summary>
        public bool IsFinishing { get; private set; }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnNewIntent(Intent intent)
        {
        }

        public virtual void OnBackPressed()
        {
            IsFinishing = true;
        }

        internal void PerformCreate(Bundle icicle)
        {
            Running = this;
            OnCreate(icicle);
        }

        internal void PerformNewIntent(Intent intent)
        {
            OnNewIntent(intent);
        }
    }

    public class Service : Context
    {
    }

    /// <summary>
    /// Android's hook for driving an activity's lifecycle by hand.
    /// </summary>
    public class Instrumentation
    {
        public void CallActivityOnCreate(Activity activity, Bundle icicle)
        {
            activity.PerformCreate(icicle);
        }

        public void CallActivityOnNewIntent(Activity activity, Intent intent)
        {
            activity.PerformNewIntent(intent);
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }

        public string Icon { get; set; }

        public string Theme { get; set; }

        public bool MainLauncher { get; set; }

        public LaunchMode LaunchMode { get; set; }

        public ConfigChanges ConfigurationChanges { get; set; }

        public ScreenOrientation ScreenOrientation { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }
    }

    public enum NotificationImportance
    {
        None = 0,
        Min = 1,
        Low = 2,
        Default = 3,
        High = 4
    }

    public class NotificationChannel
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        public string Id { get; }

        public string Name { get; }

        public NotificationImportance Importance { get; }

        public string Description { get; set; }
    }

    [Flags]
    public enum NotificationFlags
    {
        AutoCancel = 0x10
    }

    public class Notification
    {
        public const string ExtraTitle = "android.title";
        public const string ExtraText = "android.text";

        public string ChannelId { get; set; }

        public Bundle Extras { get; } = new Bundle();

        public PendingIntent ContentIntent { get; set; }

        public int SmallIcon { get; set; }

        public NotificationFlags Flags { get; set; }
    }

    /// <summary>
    /// The device's one notification manager: its channels and the notifications shown.
    /// </summary>
    public class NotificationManager
    {
        internal static readonly NotificationManager Instance = new NotificationManager();

        readonly Dictionary<string, NotificationChannel> channels = new Dictionary<string, NotificationChannel>();
        readonly List<StatusBarNotification> active = new List<StatusBarNotification>();

        NotificationManager()
        {
        }

        public static NotificationManager FromContext(Context context)
        {
            return Instance;
        }

        /// <summary>
        /// Creating a channel that exists already keeps the existing one.
        /// </summary>
        public void CreateNotificationChannel(NotificationChannel channel)
        {
            lock (active)
            {
                if (!channels.ContainsKey(channel.Id))
                {
                    channels.Add(channel.Id, channel);
                }
            }
        }

        public NotificationChannel GetNotificationChannel(string channelId)
        {
            lock (active)
            {
                NotificationChannel channel;
                return channels.TryGetValue(channelId, out channel) ? channel : null;
            }
        }

        /// <summary>
        /// Shows the notification in place of the one with the same id; one whose channel does not exist is dropped.
        /// </summary>
        public void Notify(int id, Notification notification)
        {
            lock (active)
            {
                if (notification.ChannelId == null || !channels.ContainsKey(notification.ChannelId))
                {
                    Log.Warn("NotificationService", $"No Channel found for channelId={notification.ChannelId}, id={id}");
                    return;
                }
                active.RemoveAll(n => n.Id == id);
                active.Add(new StatusBarNotification(id, notification));
            }
        }

        /// <summary>
        /// The notifications shown, in the order they were posted.
        /// </summary>
        public StatusBarNotification[] GetActiveNotifications()
        {
            lock (active)
            {
                return active.ToArray();
            }
        }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        UpdateCurrent = 0x08000000,
        OneShot = 0x40000000
    }

    /// <summary>
    /// An intent handed to the system to start an activity later, as a notification tap does.
    /// </summary>
    public class PendingIntent
    {
        // The system's pending intents not yet canceled.
        static readonly List<PendingIntent> Active = new List<PendingIntent>();

        readonly int requestCode;
        readonly PendingIntentFlags flags;
        bool canceled;

        PendingIntent(int requestCode, Intent intent, PendingIntentFlags flags)
        {
            this.requestCode = requestCode;
            Intent = intent;
            this.flags = flags;
        }

        /// <summary>
        /// Stand-in only: the intent it delivers.
        /// </summary>
        public Intent Intent { get; }

        /// <summary>
        /// As on Android, a live pending intent with the same request code, target and flags is handed out again with
        /// its own extras, unless UpdateCurrent replaces them with the new intent's.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            var kept = flags & ~PendingIntentFlags.UpdateCurrent;
            lock (Active)
            {
                var existing = Active.FirstOrDefault(p => p.requestCode == requestCode && p.Intent.Component == intent.Component && p.flags == kept);
                if (existing == null)
                {
                    existing = new PendingIntent(requestCode, intent, kept);
                    Active.Add(existing);
                }
                else if (flags.HasFlag(PendingIntentFlags.UpdateCurrent))
                {
                    existing.Intent.ReplaceExtras(intent);
                }
                return existing;
            }
        }

        /// <summary>
        /// Delivers the intent to the running activity of its class (OnNewIntent), or starts a new one when none
        /// runs. A OneShot intent is canceled by its first send.
        /// </summary>
        public void Send()
        {
            lock (this)
            {
                if (canceled)
                {
                    throw new CanceledException();
                }
                canceled = flags.HasFlag(PendingIntentFlags.OneShot);
                if (canceled)
                {
                    lock (Active)
                    {
                        Active.Remove(this);
                    }
                }
            }

            var running = Activity.Running;
            var instrumentation = new Instrumentation();
            if (running != null && !running.IsFinishing && running.GetType() == Intent.Component)
            {
                instrumentation.CallActivityOnNewIntent(running, Intent);
            }
            else
            {
                var activity = (Activity)Activator.CreateInstance(Intent.Component);
                activity.Intent = Intent;
                instrumentation.CallActivityOnCreate(activity, null);
            }
        }

        public class CanceledException : Exception
        {
            public CanceledException()
                : base("PendingIntent was canceled")
            {
            }
        }
    }
}
