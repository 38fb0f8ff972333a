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
            GetFeedAsync();
            GetNewsDetailCommand = new Command<PressRelease>(GetNewsDetail);

        }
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
        /// Task.Run only starts the async void load, so IsBusy returns to false before the data
        /// arrives; GetFeedAsync clears it again once it finishes.
        /// </summary>
        public Command RefreshCommand
        {
            get
            {
                return new Command(async () =>
                {
                    IsBusy = true;
                    await Task.Run(() =>
                    {
                        GetFeedAsync();
                    });
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Same per-article image and description preparation as the home rotator, over the full
        /// list with no limit of three.
        /// </summary>
        private async void GetFeedAsync()
        {
            try
            {
                var response = await APIHandler.GetFeedAsync(newsUrl);                
                var result = JsonConvert.DeserializeObject<CMSNewsDocument>(response);

                CurrentNews = result.Root[0].Articles.ToList();
                
                foreach(var item in CurrentNews)
                {
                    if (!String.IsNullOrEmpty(item.ArticleImageUri))
                    {
                        // A malformed image address throws here and the catch leaves items after
                        // it without an image or clean text.
                        var uri = new Uri(item.ArticleImageUri);
                        var src = new UriImageSource
                        {
                            Uri = uri,
                            CachingEnabled = true,
                            CacheValidity = new TimeSpan(5000)
                        };                        
                        item.NewsImage = src;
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
