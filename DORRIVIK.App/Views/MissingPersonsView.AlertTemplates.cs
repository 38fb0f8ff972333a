/*
 * Builds the missing-person alert views in code rather than XAML, each bound by property name to a
 * DORRIVIKAlert that reaches it as the BindingContext. Two static helpers make a Label bound to a
 * given path and a CachedImage bound to the photo URL. Every layout calls these helpers afresh, so
 * no view instance is shared between parents. The static builders return a list-cell template, a
 * full details view and a shorter summary view. LoadDataTemplate reads converters from the page's
 * Resources, which is why it is an instance method and needs those entries present before it runs.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using DORRIVIK.App.Models;

using FFImageLoading.Forms;

namespace DORRIVIK.App.Views
{
    public partial class MissingPersonsView : ContentPage
    {
        /// <summary>
        /// Returns a new Label whose Text follows the given path on whatever BindingContext it
        /// inherits; callers pass nameof so the path stays in step with the alert's property names.
        /// </summary>
        private static Label CreateBoundLabel(string path)
        {
            var label = new Label();
            label.SetBinding(Label.TextProperty, path);
            return label;
        }

        /// <summary>
        /// Makes a fresh CachedImage bound to PersonImageUrl on every call, because a view can sit
        /// under only one parent.
        /// </summary>
        private static CachedImage CreatePersonImage()
        {
            var image = new CachedImage();
            image.SetBinding(CachedImage.SourceProperty, nameof(DORRIVIKAlert.PersonImageUrl));
            return image;
        }

        private static DataTemplate CreateAlertCardTemplate()
        {
            // The factory lambda runs once for each cell the template creates, so each cell gets
            // its own views and takes its alert as BindingContext through the ViewCell.
            return new DataTemplate(() =>
            {
                var header = CreateBoundLabel(nameof(DORRIVIKAlert.CardHeader));
                // The header and the empty frame both bind IsVisible to IsEndangered, so for an
                // alert that is not endangered both are hidden and the card starts at the photo.
                header.SetBinding(VisualElement.IsVisibleProperty, nameof(DORRIVIKAlert.IsEndangered));

                var endangeredFrame = new Frame();
                endangeredFrame.SetBinding(VisualElement.IsVisibleProperty, nameof(DORRIVIKAlert.IsEndangered));

                var layout = new StackLayout
                {
                    Children =
                    {
                        header,
                        endangeredFrame,
                        CreatePersonImage(),
                        CreateBoundLabel(nameof(DORRIVIKAlert.FullName)),
                        CreateBoundLabel(nameof(DORRIVIKAlert.Location)),
                        CreateBoundLabel(nameof(DORRIVIKAlert.MissingDate))
                    }
                };
                return new ViewCell { View = layout };
            });
        }

        private static View CreateAlertDetailsView()
        {
            // The header is created first but added last, so it appears below the details rather
            // than above them.
            var header = CreateBoundLabel(nameof(DORRIVIKAlert.CardHeader));
            header.SetBinding(VisualElement.IsVisibleProperty, nameof(DORRIVIKAlert.IsEndangered));

            var layout = new StackLayout
            {
                Children =
                {
                    CreatePersonImage(),
                    CreateBoundLabel(nameof(DORRIVIKAlert.FullName)),
                    CreateBoundLabel(nameof(DORRIVIKAlert.Location)),
                    CreateBoundLabel(nameof(DORRIVIKAlert.MissingDate)),
                    CreateBoundLabel(nameof(DORRIVIKAlert.Race)),
                    CreateBoundLabel(nameof(DORRIVIKAlert.Age)),
                    CreateBoundLabel(nameof(DORRIVIKAlert.Height)),
                    CreateBoundLabel(nameof(DORRIVIKAlert.Weight)),
                    CreateBoundLabel(nameof(DORRIVIKAlert.EyeColor)),
                    CreateBoundLabel(nameof(DORRIVIKAlert.HairColor)),
                    CreateBoundLabel(nameof(DORRIVIKAlert.CleanDetails)),
                    header
                }
            };
            // Binding ClassId to DocumentId makes the view carry its alert's DocumentId.
            layout.SetBinding(Element.ClassIdProperty, nameof(DORRIVIKAlert.DocumentId));
            return layout;
        }

        private static View CreateAlertSummaryView()
        {
            // Has no header and no ClassId, and Location moves below the physical description.
            return new StackLayout
            {
                Children =
                {
                    CreatePersonImage(),
                    CreateBoundLabel(nameof(DORRIVIKAlert.FullName)),
                    CreateBoundLabel(nameof(DORRIVIKAlert.MissingDate)),
                    CreateBoundLabel(nameof(DORRIVIKAlert.Race)),
                    CreateBoundLabel(nameof(DORRIVIKAlert.Age)),
                    CreateBoundLabel(nameof(DORRIVIKAlert.Height)),
                    CreateBoundLabel(nameof(DORRIVIKAlert.Weight)),
                    CreateBoundLabel(nameof(DORRIVIKAlert.EyeColor)),
                    CreateBoundLabel(nameof(DORRIVIKAlert.HairColor)),
                    CreateBoundLabel(nameof(DORRIVIKAlert.Location)),
                    CreateBoundLabel(nameof(DORRIVIKAlert.CleanDetails))
                }
            };
        }

        /// <summary>
        /// The alert card of the list, as RotateAndDisplay walks it: a Frame holding a Grid whose
        /// first child is a Grid with the header Label, the visible front Grid (short card and
        /// "More") and the hidden back Grid (full record and "Less").
        /// </summary>
        private object LoadDataTemplate()
        {
            // Indexing Resources throws if either key is missing, and the cast fails if the entry
            // is not a converter, so the page must define both before a card is built.
            var alertColor = (IValueConverter)Resources["AlertColorConverter"];
            var alertTextColor = (IValueConverter)Resources["AlertTextColorConverter"];

            var header = CreateBoundLabel(nameof(DORRIVIKAlert.CardHeader));
            header.FontAttributes = FontAttributes.Bold;
            header.HorizontalTextAlignment = TextAlignment.Center;
            // Three bindings share the IsEndangered flag: the header is shown only for endangered
            // alerts, and it takes its text and background colours from the two converters.
            header.SetBinding(VisualElement.IsVisibleProperty, nameof(DORRIVIKAlert.IsEndangered));
            header.SetBinding(Label.TextColorProperty, nameof(DORRIVIKAlert.IsEndangered), converter: alertTextColor);
            header.SetBinding(VisualElement.BackgroundColorProperty, nameof(DORRIVIKAlert.IsEndangered), converter: alertColor);

            var missingDate = new Label();
            // Only this card passes MissingDate through dteConverter; the other views show the raw
            // bound value.
            missingDate.SetBinding(Label.TextProperty, nameof(DORRIVIKAlert.MissingDate), converter: (IValueConverter)Resources["dteConverter"]);

            var btnMore = new Button { Text = "More" };
            // Each call subscribes the handlers again, so every card's buttons report to this page
            // instance.
            btnMore.Clicked += BtnMore_OnClicked;
            var front = new Grid();
            front.Children.Add(CreatePersonImage(), 0, 0);
            front.Children.Add(CreateBoundLabel(nameof(DORRIVIKAlert.FullName)), 0, 1);
            front.Children.Add(CreateBoundLabel(nameof(DORRIVIKAlert.Location)), 0, 2);
            front.Children.Add(missingDate, 0, 3);
            front.Children.Add(btnMore, 0, 4);

            var btnLess = new Button { Text = "Less" };
            btnLess.Clicked += BtnLess_OnClicked;
            // The back Grid starts hidden, so only the short card shows at first.
            var back = new Grid { IsVisible = false };
            back.Children.Add(CreateAlertDetailsView(), 0, 0);
            back.Children.Add(btnLess, 0, 1);

            var card = new Grid();
            card.Children.Add(header, 0, 0);
            card.Children.Add(front, 0, 1);
            // The front and back Grids share row 1 and overlap, so their IsVisible values decide
            // which one is seen.
            card.Children.Add(back, 0, 1);

            // The card is wrapped in one more Grid inside the Frame to give the nesting described
            // above. The background is read from application resources and cast to Color, which
            // fails if the entry is missing.
            var frame = new Frame
            {
                Margin = 10,
                BackgroundColor = (Color)Application.Current.Resources["CardBgColor"],
                Content = new Grid { Children = { card } }
            };
            // The border uses the same alertColor converter on IsEndangered as the header
            // background, so the two colours match.
            frame.SetBinding(Frame.BorderColorProperty, nameof(DORRIVIKAlert.IsEndangered), converter: alertColor);
            return frame;
        }
    }
}
