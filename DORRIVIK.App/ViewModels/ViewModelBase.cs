using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using DORRIVIK.App.Views;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DORRIVIK.App.ViewModels
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        bool _isBusy;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsBusy
        {
            get { return _isBusy; }
            set { SetField(ref _isBusy, value); }
        }

        /// <summary>
        /// Opens the link in the in-app web page; an empty link does nothing.
        /// </summary>
        public Command GoWebCommand
        {
            get
            {
                return new Command<string>(async url =>
                {
                    await OpenWebPageAsync(url);
                });
            }
        }

        /// <summary>
        /// None or Unknown network access counts as offline.
        /// </summary>
        public bool IsInternetAvailable()
        {
            var current = Connectivity.NetworkAccess;
            return current != NetworkAccess.None && current != NetworkAccess.Unknown;
        }

        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Closes an open modal page first, then pushes a WebWrapView titled with the link's host on
        /// the main NavigationPage.
        /// </summary>
        protected async Task OpenWebPageAsync(string url)
        {
            if (String.IsNullOrEmpty(url))
            {
                return;
            }
            var navigation = Application.Current.MainPage.Navigation;
            if (navigation.ModalStack.Count > 0)
            {
                await navigation.PopModalAsync();
            }
            await navigation.PushAsync(new WebWrapView(url, new Uri(url).Host));
        }
    }
}
