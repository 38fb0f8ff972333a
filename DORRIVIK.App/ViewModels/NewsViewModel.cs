/*
 * Loads the news feed into a list of articles, giving each one an image source and an
 * HTML-stripped description, and opens a modal detail view for a chosen article. The constructor
 * starts the load without awaiting it, while the refresh command awaits it. GetFeedAsync clears
 * IsBusy in both cases.
 */
using DORRIVIK.App.Helpers;
using DORRIVIK.App.Models;
using DORRIVIK.App.Views;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DORRIVIK.App.ViewModels
{
    public class NewsViewModel : ViewModelBase
    {
        List<PressRelease> _news;
        const string newsUrl = "https://webapps.agency.example/Passthru/api/news";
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
        public ICommand GetNewsDetailCommand { get; }
        
        public NewsViewModel()
        {
            CurrentNews = new List<PressRelease>(); //clear out
            IsBusy = true;
            // The returned Task is discarded, so the constructor finishes before the articles
            // arrive. Exceptions during the load are caught inside GetFeedAsync, so not observing
            // the Task loses none of them.
            _ = GetFeedAsync();
            GetNewsDetailCommand = new Command<PressRelease>(GetNewsDetail);

        }
        /// <summary>
        /// Receives the tapped article as the command parameter and shows it in a new
        /// NewsDetailView pushed as a modal page, which CloseModalCommand can pop again.
        /// </summary>
        private async void GetNewsDetail(PressRelease pr)
        {
            await Application.Current.MainPage.Navigation.PushModalAsync(new NewsDetailView(pr));
        }

        public Command CloseModalCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await Application.Current.MainPage.Navigation.PopModalAsync();
                });
            }
        }

        /// <summary>
        /// The load is awaited on the calling thread, so IsBusy stays set until the data arrives.
        /// </summary>
        public Command RefreshCommand
        {
            get
            {
                return new Command(async () =>
                {
                    IsBusy = true;
                    await GetFeedAsync();
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Same per-article image and description preparation as the home rotator, over the full
        /// list with no limit of three.
        /// </summary>
        private async Task GetFeedAsync()
        {
            try
            {
                var response = await APIHandler.GetFeedAsync(newsUrl);                
                var result = JsonConvert.DeserializeObject<CMSNewsDocument>(response);

                // A null result or an empty Root throws into the catch and leaves CurrentNews
                // unchanged. If a later step in the loop throws, CurrentNews already holds the new
                // list with some items not yet prepared.
                CurrentNews = result.Root[0].Articles.ToList();
                
                // The loop sets properties on the same objects that CurrentNews already holds,
                // rather than building a new list.
                foreach(var item in CurrentNews)
                {
                    // A missing or malformed image address gets the bundled default image.
                    if (Uri.TryCreate(item.ArticleImageUri, UriKind.Absolute, out var uri))
                    {
                        // new TimeSpan(5000) is 5000 ticks of 100 ns, which makes the cache
                        // validity 0.5 ms.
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

                    if (!String.IsNullOrEmpty(item.Description))
                    {
                        item.CleanDescription = KenticoHelper.StripHTML(item.Description);
                    }
                    else
                    {
                        item.CleanDescription = String.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            // Runs after success or failure, so the busy indicator always clears.
            IsBusy = false;
        }
    }
}
