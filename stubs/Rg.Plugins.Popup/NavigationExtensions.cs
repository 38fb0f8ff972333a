// Stand-in for Rg.Plugins.Popup: pushing and popping popups from any INavigation.
using System;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtensions
    {
        public static Task PushPopupAsync(this INavigation navigation, PopupPage page, bool animate = true)
        {
            // Only appends to the stack; the library also displays the page.
            Popup.Stack.Add(page);
            return Task.CompletedTask;
        }

        public static Task PopPopupAsync(this INavigation navigation, bool animate = true)
        {
            if (Popup.Stack.Count == 0)
            {
                throw new InvalidOperationException("No popup is open.");
            }
            Popup.Stack.RemoveAt(Popup.Stack.Count - 1);
            return Task.CompletedTask;
        }
    }
}
