// Stand-in for Xamarin.Essentials (device implementation): handing a number to the dialer and a link to the browser.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class PhoneDialer
    {
        /// <summary>
        /// Prints the tel: URI the dialer would receive.
        /// </summary>
        public static void Open(string number)
        {
            Console.WriteLine($"PhoneDialer.Open tel:{number}");
        }
    }

    public static class Launcher
    {
        /// <summary>
        /// Prints the URI the browser would receive.
        /// </summary>
        public static Task OpenAsync(string uri)
        {
            Console.WriteLine($"Launcher.OpenAsync {uri}");
            return Task.CompletedTask;
        }
    }
}
