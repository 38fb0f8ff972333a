/*
 * Builds the missing-person alerts page in code, binding it to a new MissingViewModel whose
 * CurrentAlerts fill a CollectionView wrapped in a RefreshView tied to IsBusy and RefreshData. The
 * More and Less buttons flip an alert card by swapping its two content grids.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DORRIVIK.App.Converters;
using DORRIVIK.App.Helpers;
using DORRIVIK.App.Models;
using DORRIVIK.App.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORRIVIK.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MissingPersonsView : ContentPage
    {
        private CollectionView AlertList;

        public MissingPersonsView()
        {
            // Requires Application.Current.MainPage to be a NavigationPage, or these casts throw.
            InitializeComponent();

            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = (Color)Application.Current.Resources["ToolbarBgColor"];
            ((NavigationPage)Application.Current.MainPage).BarTextColor = (Color)Application.Current.Resources["ToolbarTextColor"];
        }

        /// <summary>
        /// The converters registered here are looked up by key from bindings inside the item
        /// template.
        /// </summary>
        private void InitializeComponent()
        {
            Resources = new ResourceDictionary
            {
                { "inverseBool", new InverseBooleanConverter() },
                { "dteConverter", new DateTimeConverter() },
                { "AlertColorConverter", new EndangeredAlertColorConverter() },
                { "AlertTextColorConverter", new EndangeredAlertTextColorConverter() }
            };

            BackgroundColor = (Color)Application.Current.Resources["CardContainerBgColor"];
            Title = "Missing Person Alerts";
            BindingContext = new MissingViewModel();

            var safeArea = new ContentView();
            safeArea.Effects.Add(new SafeAreaPaddingEffect());

            AlertList = new CollectionView
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Always,
                Margin = new Thickness(25, 0, 25, 0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = (Color)Application.Current.Resources["CardContainerBgColor"],
                ItemTemplate = new DataTemplate(LoadDataTemplate)
            };
            AlertList.SetBinding(ItemsView.ItemsSourceProperty, "CurrentAlerts");

            var refresh = new RefreshView
            {
                Content = AlertList
            };
            refresh.SetBinding(RefreshView.IsRefreshingProperty, "IsBusy");
            refresh.SetBinding(RefreshView.CommandProperty, "RefreshData");

            Content = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Children = { safeArea, refresh }
            };
        }

        private void BtnMore_OnClicked(object sender, EventArgs e)
        {
            RotateAndDisplay(sender as Button, 1);
        }

        /// <summary>
        /// Shrinks the card to half size, swaps which grid is visible, rotates the card, then
        /// restores full size.
        /// </summary>
        private async void RotateAndDisplay(Button target, int viewIndex)
        {
            var frm = FindElementByParent<Frame>(target) as Frame;

            // Expects the frame's first child to be a Grid whose first child is a Grid holding one
            // header Label and two Grids, exactly one of them visible.
            var grd = (frm.Children[0] as Grid).Children[0] as Grid;
            var hdr = grd.Children.First(x => x.GetType() == typeof(Label)) as Label;
            var visibleGrid = grd.Children.First(x => x.IsVisible && x.GetType() == typeof(Grid)) as Grid;
            var hiddenGrid = grd.Children.First(x => !x.IsVisible && x.GetType() == typeof(Grid)) as Grid;
            
            await frm.ScaleTo(.5, 300, Easing.Linear);

            hiddenGrid.IsVisible = true;
            visibleGrid.IsVisible = false;

            if (viewIndex == 1)
            {
                // Pre-rotating the header 180° cancels the frame's 180° turn, so the header text
                // is not mirrored.
                hdr.RotationY = 180;
                await Task.WhenAll(
                    frm.RotateYTo(180, 500, Easing.Linear)
                );
            }
            else
            {
                hdr.RotationY = 0;
                await Task.WhenAll(
                    frm.RotateYTo(0, 500, Easing.Linear)
                );
            }

            await frm.ScaleTo(1, 500, Easing.Linear);
        }

        private void BtnLess_OnClicked(object sender, EventArgs e)
        {
            RotateAndDisplay(sender as Button, 0);
        }

        /// <summary>
        /// Walks up the Parent chain to the first T, returning null if a ContentView is met first.
        /// </summary>
        private Element FindElementByParent<T>(Element e)
        {
            if (e is T)
            {
                return e;
            }
            if (e is ContentView)
            {
                return null;
            }
            return FindElementByParent<T>(e.Parent);
        }
    }
}
