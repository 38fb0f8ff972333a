// Stand-in for Android's Android.OS, Android.Util, Android.Views and Android.Service.Notification: bundles, the
// OS version, logcat, the window and posted notifications.
using System;
using System.Collections.Generic;

namespace Android.OS
{
    /// <summary>
    /// String values by key.
    /// </summary>
    public class Bundle
    {
        readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public ICollection<string> KeySet()
        {
            return values.Keys;
        }

        /// <summary>
        /// The value, or null when the key is absent.
        /// </summary>
        public string GetString(string key)
        {
            string value;
            return values.TryGetValue(key, out value) ? value : null;
        }

        public void PutString(string key, string value)
        {
            values[key] = value;
        }
    }

    public enum BuildVersionCodes
    {
        O = 26,
        P = 28,
        Tiramisu = 33
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// The stand-in device runs Android 13 (API 33).
            /// </summary>
            public static BuildVersionCodes SdkInt
            {
                get { return BuildVersionCodes.Tiramisu; }
            }
        }
    }
}

namespace Android.Util
{
    /// <summary>
    /// Writes logcat-style lines ("D/TAG: message") to the console.
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// Stand-in only: raised with every line written.
        /// </summary>
        public static event Action<string> Logged;

        public static void Debug(string tag, string msg)
        {
            Write("D", tag, msg);
        }

        public static void Debug(string tag, string format, params object[] args)
        {
            Write("D", tag, string.Format(format, args));
        }

        public static void Info(string tag, string msg)
        {
            Write("I", tag, msg);
        }

        public static void Warn(string tag, string msg)
        {
            Write("W", tag, msg);
        }

        public static void Error(string tag, string msg)
        {
            Write("E", tag, msg);
        }

        static void Write(string level, string tag, string msg)
        {
            var line = $"{level}/{tag}: {msg}";
            Console.WriteLine(line);
            Logged?.Invoke(line);
        }
    }
}

namespace Android.Views
{
    public enum LayoutInDisplayCutoutMode
    {
        Default = 0,
        ShortEdges = 1,
        Never = 2,
        Always = 3
    }

    public class WindowManagerLayoutParams
    {
        public LayoutInDisplayCutoutMode LayoutInDisplayCutoutMode { get; set; }
    }

    public class Window
    {
        public WindowManagerLayoutParams Attributes { get; } = new WindowManagerLayoutParams();
    }
}

namespace Android.Service.Notification
{
    /// <summary>
    /// A notification as it is shown in the status bar.
    /// </summary>
    public class StatusBarNotification
    {
        public StatusBarNotification(int id, Android.App.Notification notification)
        {
            Id = id;
            Notification = notification;
        }

        public int Id { get; }

        public Android.App.Notification Notification { get; }
    }
}
