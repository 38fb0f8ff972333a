/*
 * Pairs a text string with a Xamarin.Forms image source; both properties are settable and start
 * null.
 */
using Xamarin.Forms;
using DORRIVIK.App.Models;
using DORRIVIK.App.Views;
using System.Runtime.CompilerServices;

namespace DORRIVIK.App.Views
{
    public class NavItem
    {
        public string NavText { get; set; }
        public ImageSource NavImage { get; set; }
    }
}
