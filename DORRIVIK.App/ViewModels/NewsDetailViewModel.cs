/*
 * Holds the press release shown on the news detail page, replaced through SetField. Its command
 * closes the detail by popping the top modal page from the main page's navigation.
 */
using System;
using DORRIVIK.App.Models;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DORRIVIK.App.ViewModels
{
    public class NewsDetailViewModel : ViewModelBase
    {
        PressRelease _news;

        public PressRelease CurrentRelease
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

        public NewsDetailViewModel()
        {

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
    }
}
