/*
 * Page code that colors the navigation bar from app resources, switches the main layout between
 * horizontal and vertical as the display changes, and flips cards. RotateAndDisplay shrinks a
 * card's frame, swaps which of its stacks is visible, rotates it and restores its size.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

using DORRIVIK.App.Models;
using DORRIVIK.App.ViewModels;

namespace DORRIVIK.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsView : ContentPage
    {
        public PressRelease SelectedRelease { get; set; }
        DisplayOrientation _lastOrientation;

        public NewsView()
        {
            InitializeComponent();
            
            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = (Color)Application.Current.Resources["ToolbarBgColor"];
            ((NavigationPage)Application.Current.MainPage).BarTextColor = (Color)Application.Current.Resources["ToolbarTextColor"];
            DeviceDisplay.MainDisplayInfoChanged += DeviceDisplay_MainDisplayInfoChanged;
            _lastOrientation = DeviceDisplay.MainDisplayInfo.Orientation;
        }

        private void DeviceDisplay_MainDisplayInfoChanged(object sender, DisplayInfoChangedEventArgs e)
        {
            var d = e.DisplayInfo;

            // Unknown orientation is laid out like landscape, side by side.
            if (d.Orientation == DisplayOrientation.Landscape || d.Orientation == DisplayOrientation.Unknown)
            {
                mainLayout.Orientation = StackOrientation.Horizontal;
            }
            else
            {
                mainLayout.Orientation = StackOrientation.Vertical;
            }
        }

        private async void RotateAndDisplay(Button target, int viewIndex)
        {
            // Casts assume the button sits in a stack inside the card stack inside a Frame, or
            // they throw; viewIndex picks the card stack's child to show.
            var curStack = (StackLayout)target.Parent;
            var cardStack = (StackLayout)curStack.Parent;
            var frm = (Frame)cardStack.Parent;
            var hiddenStack = (StackLayout)cardStack.Children[viewIndex];

            await frm.ScaleTo(0.5, 300, Easing.Linear);
            hiddenStack.IsVisible = true;
            curStack.IsVisible = false;

            // Index 1 is the back face, turned 180 degrees; any other index turns back to 0.
            if (viewIndex == 1)
            {
                await frm.RotateYTo(180, 500, Easing.Linear);
            }
            else
            {
                await frm.RotateYTo(0, 500, Easing.Linear);
            }

            await frm.ScaleTo(1, 500, Easing.Linear);
        }

        public string GetHexString(Color color)
        {
            // Channels from 0 to 1 are scaled and truncated, so 0.5 gives 127, written "7F"; alpha
            // is dropped.
            int r = (int)(color.R * 255);
            int g = (int)(color.G * 255);
            int b = (int)(color.B * 255);
            return string.Format("#{0:X2}{1:X2}{2:X2}", r, g, b);
        }        
    }
}
