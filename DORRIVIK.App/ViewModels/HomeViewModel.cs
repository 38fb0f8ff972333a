/*
 * Backs the home page. The constructor checks connectivity and, when online, starts background
 * loads of weather, bulletin and news; when offline, it shows an offline message and a single
 * bundled slide. The news load gives each release an image source and a plain-text description,
 * then builds up to three slides from the releases. A static timer advances CurrentSlide every
 * five seconds by queuing GetNextSlide onto the main thread. The remaining commands push the
 * settings, contact and news detail pages, or pop the top modal page.
 */
using DORRIVIK.App.Helpers;
using DORRIVIK.App.Models;
using DORRIVIK.App.Views;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Timers;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DORRIVIK.App.ViewModels
{
    public class HomeViewModel : ViewModelBase
    {
        private static HttpClient client;
        private WthrProperties _wthr;
        private BulletinMessage _bulletin;
        const string newsUrl = "https://webapps.agency.example/Passthru/api/news";

        List<PressRelease> _news;
        /// <summary>
        /// Static, so the rotation timer is shared by every instance in the process rather than
        /// owned by one view model.
        /// </summary>
        private static Timer cvTimer;
        public List<SlideItem> _slidesList;
        SlideItem _currentItem;
        List<ContentView> _tabContent;
        public List<PressRelease> CurrentNews 
        { 
            get
            {
                return _news;
            }
            set
            {
                SetField(ref _news, value);
            }
        }
        public ICommand GetNewsDetailCommand { get; set; }
        public List<SlideItem> SlidesList
        {
            get
            {
                return _slidesList;
            }
            set
            {
                SetField(ref _slidesList, value);
            }
        }
        public SlideItem CurrentSlide
        {
            get
            {
                return _currentItem;
            }
            set
            {
                SetField(ref _currentItem, value);
            }
        }
        public WthrProperties CurrentWeather 
        {
            get { return _wthr; }
            set
            {
                SetField(ref _wthr, value);
            }
        }
        public BulletinMessage CurrentMessage
        {
            get { return _bulletin; }
            set
            {
                SetField(ref _bulletin, value);
            }
        }
        public List<ContentView> TabList
        {
            get { return _tabContent; }
            set
            {
                SetField(ref _tabContent, value);
            }
        }

        /// <summary>
        /// Computed on each read by calling IsInternetAvailable, not cached; this getter itself
        /// raises no change notification when connectivity changes.
        /// </summary>
        public bool IsInternetEnabled 
        {
            get 
            {
                return IsInternetAvailable();
            }
        }

        public HomeViewModel()
        {
            // Created before any load, so the offline branch of InitRotator and GetNextSlide
            // always have a non-null list.
            SlidesList = new List<SlideItem>();
            
            // Both loads are async void and fire-and-forget, so the constructor returns before
            // they finish; results arrive later through the bound properties.
            if (IsInternetAvailable())
            {
                GetWeatherAsync();
                GetBulletinAsync();
            }
            else
            {
                CurrentMessage = new BulletinMessage
                {
                    Message = "No internet connection found."
                };
            }
            
            // Runs after the branch above and checks connectivity again on its own.
            InitRotator();
        }

        private void InitRotator()
        {
            if (IsInternetAvailable())
            {
                SetTimer();
                GetNewsFeedAsync();
                // The detail command is created only when online; offline it stays null, so a
                // tapped news item has no command to run.
                GetNewsDetailCommand = new Command<PressRelease>(GetNewsDetail);
            }
            else
            {
                // The offline fallback is one bundled image slide, and no timer is started in this
                // branch, so nothing rotates.
                var offlineItem = new SlideItem
                {
                    ImgSource = ImageSource.FromResource("DORRIVIK.App.Images.DSC_0095.jpg")
                };
                SlidesList.Add(offlineItem);
                CurrentSlide = offlineItem;
            }
        }
        private async void GetWeatherAsync()
        {
            try
            {
                var response = await APIHandler.GetFeedAsync("https://webapps.agency.example/Passthru/api/weather");
                // A malformed response throws here, and a null result makes result.Wthr throw;
                // either way control lands in the catch below.
                var result = JsonConvert.DeserializeObject<WeatherDocument>(response);
                CurrentWeather = result.Wthr;
                IsBusy = false;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        private async void GetBulletinAsync()
        {
            try
            {
                var response = await APIHandler.GetFeedAsync("https://webapps.agency.example/Passthru/api/bulletin");
                var result = JsonConvert.DeserializeObject<BulletinMessage>(response);
                CurrentMessage = result;
                IsBusy = false;
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex);
                // On failure the message is set to empty, and a bulletin object is created first
                // if none exists yet.
                if (CurrentMessage == null)
                    CurrentMessage = new BulletinMessage();
                CurrentMessage.Message = "";
            }
        }

        
        /// <summary>
        /// A new Command is built on every read; its can-execute check queries connectivity, so
        /// settings opens only while online when the binding evaluates it.
        /// </summary>
        public Command GoSettingsCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new SettingsView());
                }, () => IsInternetAvailable());
            }
        }

        public Command ClosePopupCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await Application.Current.MainPage.Navigation.PopModalAsync();
                });
            }
        }

        public Command GoContactUsCommand
        {
            get
            {
                return new Command(async() =>
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new ContactView());
                });
            }
        }

        /// <summary>
        /// Builds slides from at most the first three releases, each keeping its release for the
        /// detail view. Five releases give three slides; with none, SlidesList and CurrentSlide
        /// keep their earlier values.
        /// </summary>
        private void CreateSlideList()
        {
            var list = new List<SlideItem>();
            // Relies on CurrentNews being non-null; GetNewsFeedAsync calls this only after
            // assigning it.
            foreach (var pr in CurrentNews.Take(3))
            {
                list.Add(new SlideItem
                {
                    ImgSource = pr.NewsImage,
                    Title = pr.Title,
                    ReleaseInfo = pr
                });
            }
            if (list.Any())
            {
                SlidesList = list;
                CurrentSlide = SlidesList[0];   //START WITH SLIDE 0
            }
        }

        private async void GetNewsFeedAsync()
        {
            try
            {
                var response = await APIHandler.GetFeedAsync(newsUrl);
                var result = JsonConvert.DeserializeObject<CMSNewsDocument>(response);
                // Only the first root element's articles are used; an empty Root throws into the
                // catch below, which leaves the slides unchanged.
                CurrentNews = result.Root[0].Articles.ToList();
               
                foreach(var item in CurrentNews)
                {
                    // A missing or malformed image address gets the bundled default image.
                    if(Uri.TryCreate(item.ArticleImageUri, UriKind.Absolute, out var uri))
                    {
                        item.NewsImage = new UriImageSource
                        {                            
                            Uri = uri,
                            CachingEnabled = true,
                            CacheValidity = new TimeSpan(5000)
                        };
                    }
                    else
                    {
                        item.NewsImage = ImageSource.FromResource("DORRIVIK.App.Images.news-default-img.jpg");
                    }

                    // A null or empty description becomes an empty string, so the view never binds
                    // to null.
                    if(!String.IsNullOrEmpty(item.Description))
                    {
                        item.CleanDescription = KenticoHelper.StripHTML(item.Description);
                    }
                    else
                    {
                        item.CleanDescription = String.Empty;
                    }
                }
                // Slides are built only after every release has its image and clean description.
                CreateSlideList();
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Fires every 5000 ms, repeating, on a thread-pool thread rather than the UI thread; the
        /// timer of an earlier home view model is stopped first.
        /// </summary>
        private void SetTimer()
        {
            cvTimer?.Dispose();
            cvTimer = new Timer(5000);
            cvTimer.Elapsed += CvTimer_Elapsed;
            cvTimer.AutoReset = true;
            cvTimer.Enabled = true;
        }

        private void GetNextSlide()
        {
            // With an empty list, the SlidesList[0] below would throw.
            if (SlidesList == null || SlidesList.Count == 0)
                return;
            // IndexOf gives -1 when CurrentSlide is not in the list, and -1 + 1 selects slide 0.
            // With three slides the order runs 0→1, 1→2, 2 (last)→0.
            int curr = SlidesList.IndexOf(CurrentSlide);
            int last = SlidesList.Count - 1;
            if (curr != last)
            {
                CurrentSlide = SlidesList[curr + 1];
                return;
            }
            CurrentSlide = SlidesList[0];
        }

        private void CvTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Queued to the main thread because CurrentSlide is bound by the view and Elapsed runs
            // off it.
            Device.BeginInvokeOnMainThread(GetNextSlide);
        }

        private async void GetNewsDetail(PressRelease pr)
        {
           // Pushed modally, so closing it takes PopModalAsync, as ClosePopupCommand does, rather
           // than a back navigation.
           await Application.Current.MainPage.Navigation.PushModalAsync(new NewsDetailView(pr));
        }
    }
}
