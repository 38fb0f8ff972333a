/*
 * A three-tab home page: a carousel (cvContent) shows three content views, and a header grid above
 * it holds one stack per tab. Tapping a header scrolls the carousel to that tab's index. When the
 * current item changes, each header stack is restyled so that only the one at the carousel's
 * position is bold with its bar shown. The page also records the display orientation and has
 * helpers for sizing an image, checking network access and running an action after a delay.
 */
using System;
using System.Runtime.ConstrainedExecution;
using DORRIVIK.App.Models;
using DORRIVIK.App.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Application = Xamarin.Forms.Application;
using System.Threading.Tasks;
using FFImageLoading.Forms;
using static Xamarin.Essentials.Permissions;
using System.Security.Cryptography;

namespace DORRIVIK.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeView : ContentPage
    {
        bool _isResized;
        /// <summary>
        /// Captured once in the constructor; ResizeImage reads it to pick its branch.
        /// </summary>
        DisplayOrientation _lastOrientation;
        bool _pageReady = false;
        int lastPos;
        bool isHdrUpdated;
        public HomeView()
        {
            InitializeComponent();
            DeviceDisplay.MainDisplayInfoChanged += DeviceDisplay_MainDisplayInfoChanged;
            _lastOrientation = DeviceDisplay.MainDisplayInfo.Orientation;
          
            // Item order fixes the indexes the tap handlers scroll to and the header stacks they
            // pair with: 0 home, 1 LE, 2 social.
            cvContent.ItemsSource = new System.Collections.ObjectModel.ObservableCollection<ContentView>()
            {
                     new tabHome(),
                    new tabLE(),
                    new tabSocial()
            };

         
        }

        private void DeviceDisplay_MainDisplayInfoChanged(object sender, DisplayInfoChangedEventArgs e)
        {
        }

        void ResizeImage(Image myImage)
        {
            var displayInfo = DeviceDisplay.MainDisplayInfo;
            // Width is a fraction of the display height, 0.18 on phones and 0.25 on tablets. For a
            // height of 2000 that gives 360 or 500.
            double sizeRequest = 0.18;
            if(DeviceInfo.Idiom == DeviceIdiom.Tablet)
            {
                sizeRequest = 0.25;
            }
            if(_lastOrientation == DisplayOrientation.Portrait)
            {
                myImage.WidthRequest = displayInfo.Height * sizeRequest;
                // -1 clears any height request, so the height is not fixed here.
                myImage.HeightRequest = -1;
            }
            else
            {
                myImage.WidthRequest = displayInfo.Height * sizeRequest;
                myImage.HeightRequest = -1;
            }
           
           
        }


        public bool IsInternetAvailable()
        {
            var current = Connectivity.NetworkAccess;
            // Unknown counts as offline; every other access level counts as available.
            if (current == NetworkAccess.None || current == NetworkAccess.Unknown)
            {
                return false;
            }
            return true;
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();          
        }
       
        /// <summary>
        /// The delay does not block the caller. A null action throws only after the wait.
        /// </summary>
        protected async Task WaitAndExecute(int milliseconds, Action actionToExecute)
        {
            await Task.Delay(milliseconds);
            actionToExecute.Invoke();
        }

        
        void TapGestureRecognizer_OnTappedHome(object sender, EventArgs e)
        {
            isHdrUpdated = false;
            // Scrolling changes the current item, which raises CurrentItemChanged and restyles the
            // headers.
            cvContent.ScrollTo(0, position: ScrollToPosition.MakeVisible, animate: true);
        }

        void TapGestureRecognizer_OnTappedSocial(object sender, EventArgs e)
        {
            isHdrUpdated = false;
            cvContent.ScrollTo(2, position: ScrollToPosition.MakeVisible, animate: true);
        }


        void ChangeHeader(StackLayout selectedStack, bool isSelected)
        {
            // The stack must hold a Label at index 0 and a BoxView at index 1, or the casts throw.
            // Both states use the same text colour, so only the weight and the bar differ.
            if (isSelected)
            {
                var selLbl = (Label)selectedStack.Children[0];
                selLbl.FontAttributes = FontAttributes.Bold;
                selLbl.TextColor = (Color)Application.Current.Resources["ComponentPrimaryTextColor"];
                var selBar = (BoxView)selectedStack.Children[1];
                selBar.IsVisible = true;
            }
            else
            {
                var selLbl = (Label)selectedStack.Children[0];
                selLbl.FontAttributes = FontAttributes.None;
                selLbl.TextColor = (Color)Application.Current.Resources["ComponentPrimaryTextColor"];
                var selBar = (BoxView)selectedStack.Children[1];
                selBar.IsVisible = false;
            }
        }

        private void CvContent_OnCurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            // This loop needs at least three StackLayout children in hdrGrid, in tab order. For
            // example, at position 1 stack 1 turns bold with its bar shown, while stacks 0 and 2
            // go plain.
            for (int i = 0; i < 3; i++)
            {
                if (cvContent.Position == i)
                {
                    var selectedStack = (StackLayout)hdrGrid.Children[i];
                    ChangeHeader(selectedStack,true);
                }
                else
                {
                    var nonSelectedStack = (StackLayout)hdrGrid.Children[i];
                    ChangeHeader(nonSelectedStack, false);
                }
            }
        }

        void TapGestureRecognizer_OnTappedLaw(object sender, EventArgs e)
        {
            isHdrUpdated = false;
            cvContent.ScrollTo(1, position: ScrollToPosition.MakeVisible, animate: true);
        }
    }

}
