/*
 * Exposes a command that opens the device phone dialer with the number passed as its parameter; a
 * null or empty number does nothing, and any exception from the dialer is swallowed.
 */
using System;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DORRIVIK.App.ViewModels
{
    public class ContactViewModel : ViewModelBase
    {
        public ICommand OpenDialerCommand { get; }

        public ContactViewModel()
        {
            OpenDialerCommand = new Command<string>(OpenDialer);
        }

        private void OpenDialer(string number)
        {
            try
            {
                if (!String.IsNullOrEmpty(number))
                    PhoneDialer.Open(number);
            }
            catch(Exception)
            {

            }
        }
    }
}
