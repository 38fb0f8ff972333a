// Stand-in for Xamarin.Forms' Android platform (Xamarin.Forms.Platform.Android): Forms.Init, the platform services
// (main thread, timers, animation ticker), the property store and FormsAppCompatActivity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        /// <summary>
        /// Starts Forms on the stand-in device; called again by each new activity.
        /// </summary>
        public static void Init(Context activity, Bundle bundle)
        {
            Device.PlatformServices = new AndroidPlatformServices();
            // Always a phone; Forms on Android sets Tablet on devices whose screen is wide enough.
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            DependencyService.RegisterSingleton<IDeserializer>(new PropertyStore(activity.FilesDir));
        }
    }

    class AndroidPlatformServices : IPlatformServices
    {
        static readonly HttpClient Client = new HttpClient();
        // Timers that nothing else references must be kept alive until they stop.
        static readonly HashSet<Timer> Timers = new HashSet<Timer>();

        public bool IsInvokeRequired
        {
            // Always false, so callers never marshal to another thread; Forms on Android answers
            // true off the main looper thread.
            get { return false; }
        }

        public OSAppTheme RequestedTheme
        {
            // Fixed at Light; Forms on Android follows the device's night mode and can report
            // Dark.
            get { return OSAppTheme.Light; }
        }

        public string RuntimePlatform
        {
            get { return Device.Android; }
        }

        public void BeginInvokeOnMainThread(Action action)
        {
            // Runs the action at once on the calling thread, even a timer thread; Forms on Android
            // posts it to the main looper to run later.
            action();
        }

        public Ticker CreateTicker()
        {
            return new ThreadingTicker();
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public string GetHash(string input)
        {
            return GetMD5Hash(input);
        }

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(input));
                return BitConverter.ToString(hash).Replace("-", string.Empty).ToLowerInvariant();
            }
        }

        public Color GetNamedColor(string name)
        {
            return Color.Default;
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro:
                    return 10;
                case NamedSize.Small:
                    return 14;
                case NamedSize.Medium:
                    return 17;
                case NamedSize.Large:
                    return 22;
                case NamedSize.Body:
                    return 16;
                case NamedSize.Header:
                    return 96;
                case NamedSize.Title:
                    return 24;
                case NamedSize.Subtitle:
                    return 16;
                case NamedSize.Caption:
                    return 12;
                default:
                    return 14;
            }
        }

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            // Every view measures 0 by 0 here; Forms on Android measures the view's native
            // renderer.
            return new SizeRequest(new Size(0, 0));
        }

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            return Client.GetStreamAsync(uri, cancellationToken);
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            return new FolderStore(Path.Combine(Context.DataDir, "isolated"));
        }

        public void OpenUriAction(Uri uri)
        {
            // Only prints the URI; Forms on Android starts an activity to view it.
            Console.WriteLine($"OpenUri {uri}");
        }

        public void QuitApplication()
        {
        }

        /// <summary>
        /// Calls back every interval on a thread-pool timer while the callback returns true.
        /// </summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ =>
            {
                if (callback())
                {
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                }
                else
                {
                    lock (Timers)
                    {
                        Timers.Remove(timer);
                    }
                    timer.Dispose();
                }
            });
            lock (Timers)
            {
                Timers.Add(timer);
            }
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }
    }

    /// <summary>
    /// The animation ticker, signalling about every 16 ms while animations run.
    /// </summary>
    class ThreadingTicker : Ticker
    {
        Timer timer;

        protected override void EnableTimer()
        {
            lock (this)
            {
                timer = new Timer(_ =>
                {
                    SendSignals();
                    lock (this)
                    {
                        timer?.Change(16, Timeout.Infinite);
                    }
                });
                timer.Change(16, Timeout.Infinite);
            }
        }

        protected override void DisableTimer()
        {
            lock (this)
            {
                timer?.Dispose();
                timer = null;
            }
        }
    }

    /// <summary>
    /// The app's isolated storage (Forms caches downloaded images there): a folder of the app's data.
    /// </summary>
    class FolderStore : IIsolatedStorageFile
    {
        readonly string root;

        public FolderStore(string root)
        {
            this.root = root;
        }

        public Task CreateDirectoryAsync(string path)
        {
            Directory.CreateDirectory(Path.Combine(root, path));
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path)
        {
            return Task.FromResult(Directory.Exists(Path.Combine(root, path)));
        }

        public Task<bool> GetFileExistsAsync(string path)
        {
            return Task.FromResult(File.Exists(Path.Combine(root, path)));
        }

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path)
        {
            return Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Path.Combine(root, path))));
        }

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access)
        {
            return OpenFileAsync(path, mode, access, FileShare.Read);
        }

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            Directory.CreateDirectory(root);
            return Task.FromResult<Stream>(new FileStream(Path.Combine(root, path), mode, access, share));
        }
    }

    class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            return new ResourceDictionary();
        }
    }

    /// <summary>
    /// Keeps Application.Properties in {files}/PropertyStore.forms.
    /// </summary>
    class PropertyStore : IDeserializer
    {
        const string FileName = "PropertyStore.forms";
        readonly string path;

        public PropertyStore(string filesDir)
        {
            path = Path.Combine(filesDir, FileName);
        }

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            lock (this)
            {
                if (!File.Exists(path))
                {
                    return Task.FromResult<IDictionary<string, object>>(new Dictionary<string, object>());
                }
                using (var stream = File.OpenRead(path))
                {
                    var serializer = new DataContractSerializer(typeof(Dictionary<string, object>));
                    return Task.FromResult<IDictionary<string, object>>((Dictionary<string, object>)serializer.ReadObject(stream));
                }
            }
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            lock (this)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                using (var stream = File.Create(path))
                {
                    var serializer = new DataContractSerializer(typeof(Dictionary<string, object>));
                    serializer.WriteObject(stream, new Dictionary<string, object>(properties));
                }
            }
            return Task.CompletedTask;
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        Application application;

        public int TabLayoutResource { get; set; }

        public int ToolbarResource { get; set; }

        /// <summary>
        /// Makes the app the current application and shows its MainPage.
        /// </summary>
        protected void LoadApplication(Application application)
        {
            // Only stores the app and makes it current; nothing renders MainPage here, unlike
            // Forms, which builds the platform views for it.
            this.application = application ?? throw new ArgumentNullException(nameof(application));
            Application.Current = application;
        }

        /// <summary>
        /// The app's page takes the back press first (a NavigationPage pops); else the activity closes.
        /// </summary>
        public override void OnBackPressed()
        {
            if (application?.MainPage != null && application.MainPage.SendBackButtonPressed())
            {
                return;
            }
            base.OnBackPressed();
        }
    }
}
