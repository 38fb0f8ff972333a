/*
 * Loads job openings from the careers feed into Openings, and exposes commands to reload the list
 * and to open one opening's detail modally. The load is an async void method started by the
 * constructor and by RefreshData. It deserializes the response and keeps the openings of the first
 * root element.
 */
using DORRIVIK.App.Helpers;
using DORRIVIK.App.Models;
using DORRIVIK.App.Views;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DORRIVIK.App.ViewModels
{
    public class JobsViewModel : ViewModelBase
    {
        const string jobsUrl = "https://webapps.agency.example/Passthru/api/careers";

        List<JobOpening> _jobs;
        public ICommand GetJobDetailCommand { get; }
        public List<JobOpening> Openings { 
            get
            {
                return _jobs;
            }
            set
            {
                SetField(ref _jobs, value);
            }
        }
        /// <summary>
        /// The feed loads in the background, and IsBusy clears once it succeeds or fails.
        /// </summary>
        public JobsViewModel()
        {
            Openings = new List<JobOpening>();
            // Set before the load starts, so the page shows as busy at once.
            IsBusy = true;

            GetFeedAsync();
            GetJobDetailCommand = new Command<JobOpening>(GetJobDetail);
        }
        private async void GetFeedAsync()
        {
            try
            {
                var response = await APIHandler.GetFeedAsync(jobsUrl);
                var result = JsonConvert.DeserializeObject<CMSJobDocument>(response);

                // An empty Root or a null JobOpenings throws into the catch, which keeps the
                // previous list.
                Openings = result.Root[0].JobOpenings.ToList();
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex);
            }
            IsBusy = false;
        }
        public Command RefreshData
        {
            get
            {
                return new Command(async () =>
                {
                    // Not awaited: GetFeedAsync is async void, so the command finishes as soon as
                    // the request is started.
                    GetFeedAsync();                    
                });
            }
        }

        private async void GetJobDetail(JobOpening job)
        {
            // The tapped opening is handed to the detail view's constructor.
            await Application.Current.MainPage.Navigation.PushModalAsync(new JobDetailView(job));
        }
    }
}
