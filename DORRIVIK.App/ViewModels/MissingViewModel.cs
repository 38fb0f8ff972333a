/*
 * Loads the alert feed into a list of still-missing alerts and exposes a selected alert for
 * binding. The constructor starts the load only when the device is online, and the refresh command
 * reruns the same load without waiting for it.
 */
using DORRIVIK.App.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using DORRIVIK.App.Helpers;
using System.Timers;

namespace DORRIVIK.App.ViewModels
{
    public class MissingViewModel : ViewModelBase
    {      
        private List<DORRIVIKAlert> _alerts;
        private DORRIVIKAlert _selectedAlert;
        public const string alertUrl = "https://webapps.agency.example/Passthru/api/alerts";

        public List<DORRIVIKAlert> CurrentAlerts 
        {
            get
            {
                return _alerts;
            }
            set
            {
                SetField(ref _alerts, value);
            }
        }
        public DORRIVIKAlert SelectedAlert
        {
            get
            {
                return _selectedAlert;
            }
            set
            {
                SetField(ref _selectedAlert, value);
            }
        }


        /// <summary>
        /// Online, GetFeedAsync clears IsBusy once the load completes; offline it is cleared at once.
        /// </summary>
        public MissingViewModel()
        {
            // Starts from an empty list so a binding never sees null, and a failed first load
            // leaves the list empty.
            CurrentAlerts = new List<DORRIVIKAlert>();  //clear out
            IsBusy = true;
            if (IsInternetAvailable())
            {
                GetFeedAsync();
            }
            else
            {
                IsBusy = false;
            }
        }
       private async void GetFeedAsync()
        {
            try
            {
                var response = await APIHandler.GetFeedAsync(alertUrl);
                // A null result or an empty Root throws into the catch, which leaves CurrentAlerts
                // as it was.
                var result = JsonConvert.DeserializeObject<CMSAlertDocument>(response);

                // Keeps only alerts not marked found, newest missing date first.
                CurrentAlerts = result.Root[0].Alerts.Where(x => x.IsFound==false).OrderByDescending(y => y.MissingDateAsDateTime).ToList();
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex);
            }
            // Runs after success or failure, so the busy indicator always clears.
            IsBusy = false;
        }
        public Command RefreshData
        {
            get
            {
                // GetFeedAsync is async void and is not awaited, so the command finishes at once.
                // IsBusy is never set to true for a refresh; only the final clear in GetFeedAsync
                // runs.
                return new Command(async () =>
                {
                    GetFeedAsync();
                });
            }
        }
    }
}
