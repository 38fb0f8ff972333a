/*
 * Holds the job opening shown on the detail page, null until assigned. Its close command pops the
 * top modal page from the main page's navigation, and each read builds a fresh command.
 */
using System;
using DORRIVIK.App.Models;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DORRIVIK.App.ViewModels
{
    public class JobDetailViewModel : ViewModelBase
    {
        JobOpening _job;
        public JobOpening CurrentJobOpening
        {
            get
            {
                return _job;
            }
            set
            {
                SetField(ref _job, value);
            }
        }
        public JobDetailViewModel()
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
