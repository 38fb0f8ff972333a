// Stand-in for Rg.Plugins.Popup: the one popup stack and the back-button hand-off.
using System;
using System.Collections.Generic;
using Rg.Plugins.Popup.Pages;

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        internal static readonly List<PopupPage> Stack = new List<PopupPage>();

        /// <summary>
        /// The open popups, the last one on top.
        /// </summary>
        public static IReadOnlyList<PopupPage> PopupStack
        {
            get { return Stack.AsReadOnly(); }
        }

        /// <summary>
        /// The stand-in draws nothing, so it needs nothing from the platform context.
        /// </summary>
        public static void Init(object context)
        {
        }

        /// <summary>
        /// An open popup takes the back press and is closed (true); otherwise the handler runs
        /// (false).
        /// </summary>
        public static bool SendBackPressed(Action backPressedHandler = null)
        {
            if (Stack.Count > 0)
            {
                Stack.RemoveAt(Stack.Count - 1);
                return true;
            }
            backPressedHandler?.Invoke();
            return false;
        }
    }
}
