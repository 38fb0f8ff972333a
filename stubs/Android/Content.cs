// Stand-in for Android's Android.Content and Android.Content.PM: contexts, intents and the manifest enums.
using System;
using System.IO;

namespace Android.Content
{
    /// <summary>
    /// An app component with access to the app's files and the system services.
    /// </summary>
    public abstract class Context
    {
        public const string NotificationService = "notification";

        /// <summary>
        /// The app's data folder: DORRIVIK_ANDROID_DATA when set, else {temp}/dorrivik-android.
        /// </summary>
        public static string DataDir
        {
            get
            {
                var data = Environment.GetEnvironmentVariable("DORRIVIK_ANDROID_DATA");
                return string.IsNullOrEmpty(data) ? Path.Combine(Path.GetTempPath(), "dorrivik-android") : data;
            }
        }

        /// <summary>
        /// {data}/files, where the app keeps its files.
        /// </summary>
        public string FilesDir
        {
            get { return Path.Combine(DataDir, "files"); }
        }

        public object GetSystemService(string name)
        {
            return name == NotificationService ? Android.App.NotificationManager.Instance : null;
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTop = 0x04000000
    }

    public class Intent
    {
        Android.OS.Bundle extras;

        public Intent()
        {
        }

        /// <summary>
        /// An explicit intent for the component class <paramref name="type"/>.
        /// </summary>
        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        /// <summary>
        /// Stand-in only: the activity class the intent targets (Android names it by ComponentName).
        /// </summary>
        public Type Component { get; }

        public ActivityFlags Flags { get; private set; }

        /// <summary>
        /// Null while the intent has no extras, as on Android.
        /// </summary>
        public Android.OS.Bundle Extras
        {
            get { return extras; }
        }

        public Intent PutExtra(string name, string value)
        {
            if (extras == null)
            {
                extras = new Android.OS.Bundle();
            }
            extras.PutString(name, value);
            return this;
        }

        /// <summary>
        /// Takes the other intent's extras in place of its own.
        /// </summary>
        internal void ReplaceExtras(Intent src)
        {
            extras = src.extras;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }
    }
}

namespace Android.Content.PM
{
    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x0080,
        ScreenSize = 0x0400
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1
    }
}
