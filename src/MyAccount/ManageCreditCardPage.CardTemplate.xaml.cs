/*
 * Builds, in code, the list cell for one saved card: a framed row with a details column (a
 * default-card banner, then number, name and expiry lines) and a tappable remove icon, followed by
 * a separator. Text and visibility come from bindings without an explicit source, so they resolve
 * against the item the list assigns as the cell's BindingContext, while colours, sizes and fonts
 * come from dynamic resources that follow resource changes. The static helpers give the three
 * detail lines one shared look. The root field must be set before LoadDataTemplate runs, because
 * the tap handler is attached to a method on it.
 */
#pragma warning disable 1591

using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace BaseXamarinApp.Views.MyAccount {

    public partial class ManageCreditCardPage : ContentPage {
        private sealed partial class SavedCardCellTemplate {
            /// <summary>
            /// Page that receives remove taps; every cell built by this template routes its tap to
            /// the same page method, and a null value makes LoadDataTemplate throw when
            /// subscribing.
            /// </summary>
            internal ManageCreditCardPage root;

            /// <summary>
            /// Each call builds a fresh, unshared view tree; the object return type matches the
            /// Func&lt;object&gt; loader a DataTemplate takes.
            /// </summary>
            internal object LoadDataTemplate() {
                var cell = new ViewCell();
                // A new name scope per cell lets every cell register "removeCard" without the
                // names colliding across cells.
                var nameScope = new NameScope();
                NameScope.SetNameScope(cell, nameScope);
                cell.Height = 140d;

                var cellLayout = new StackLayout {
                    Padding = new Thickness(0d),
                    Spacing = 0d,
                    BackgroundColor = Color.Transparent,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                var cardFrame = new Frame {
                    Padding = new Thickness(0d),
                    HasShadow = false,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Margin = new Thickness(0d, 0d, 0d, 0d)
                };
                // Each card's frame colour comes from its own item, so cards can be coloured
                // individually.
                cardFrame.SetBinding(VisualElement.BackgroundColorProperty, "CellBakgroundColor");
                cardFrame.SetDynamicResource(VisualElement.OpacityProperty, "OpacityForFirstCell");
#pragma warning disable 618
                // OutlineColor is obsolete, hence the suppressed warning; both it and BorderColor
                // are pointed at the same resource so either property reads the same colour.
                cardFrame.SetDynamicResource(Frame.OutlineColorProperty, "DefaultFrameOutlineColor");
#pragma warning restore 618
                cardFrame.SetDynamicResource(Frame.BorderColorProperty, "DefaultFrameOutlineColor");

                var frameLayout = new StackLayout {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0d, 0d, 0d, 0d),
                    Spacing = 0d
                };

                // Padding is left 6, top 2.5, right 6, bottom 4.
                var rowLayout = new StackLayout {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(6d, 2.5, 6d, 4d),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                // The fixed 320 width request keeps the details column wide while the remove
                // column takes the end of the row.
                var detailsLayout = new StackLayout {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    WidthRequest = 320d,
                    Padding = new Thickness(5d)
                };

                var defaultCardLayout = CreateLineLayout();
                // The banner line shows only when the item's IsDefalutCard is true; otherwise the
                // card number becomes the first line.
                defaultCardLayout.SetBinding(VisualElement.IsVisibleProperty, "IsDefalutCard");
                var defaultCardLabel = new Label {
                    Text = "Default Card",
                    FontSize = 18d,
                    FontAttributes = FontAttributes.Bold,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };
                defaultCardLabel.SetDynamicResource(Label.TextColorProperty, "PageItemSectionTextColor");
                defaultCardLayout.Children.Add(defaultCardLabel);
                detailsLayout.Children.Add(defaultCardLayout);

                // Each detail line pairs a bold caption with a label bound to one item property.
                var cardNumberLayout = CreateLineLayout();
                cardNumberLayout.Children.Add(CreateCaptionLabel("Card:  "));
                cardNumberLayout.Children.Add(CreateValueLabel("CardNumberDisplay"));
                detailsLayout.Children.Add(cardNumberLayout);

                var holderNameLayout = CreateLineLayout();
                holderNameLayout.Children.Add(CreateCaptionLabel("Name:  "));
                holderNameLayout.Children.Add(CreateValueLabel("HolderName"));
                detailsLayout.Children.Add(holderNameLayout);

                var expiryLayout = CreateLineLayout();
                expiryLayout.Children.Add(CreateCaptionLabel("Expiry:  "));
                expiryLayout.Children.Add(CreateValueLabel("CardExpiresDisplayName"));
                detailsLayout.Children.Add(expiryLayout);

                rowLayout.Children.Add(detailsLayout);

                // Narrow 30-wide column pinned to the end and bottom of the row.
                var removeLayout = new StackLayout {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    WidthRequest = 30d,
                    Padding = new Thickness(0d)
                };

                // The glyph only renders as an icon with the font set from the Fonticomoon
                // resource below.
                var removeCard = new Label {
                    Text = "\uE9AC",
                    TextColor = new Color(0.8666666746139526, 0.3529411852359772, 0.26274511218070984, 1d),
                    FontSize = 22d,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    HorizontalTextAlignment = TextAlignment.End,
                    Padding = new Thickness(0d, 0d, 4d, 9d)
                };
                ((INameScope)nameScope).RegisterName("removeCard", removeCard);
                // The StyleId is given the same name that was registered in the name scope.
                if (removeCard.StyleId == null) {
                    removeCard.StyleId = "removeCard";
                }
                removeCard.SetDynamicResource(Label.FontFamilyProperty, "Fonticomoon");
                var removeCardTap = new TapGestureRecognizer();
                // All cells share one handler on the page; the tapped label arrives as the sender.
                removeCardTap.Tapped += root.RemoveItem_Clicked;
                removeCard.GestureRecognizers.Add(removeCardTap);
                removeLayout.Children.Add(removeCard);

                rowLayout.Children.Add(removeLayout);
                frameLayout.Children.Add(rowLayout);
                cardFrame.Content = frameLayout;
                cellLayout.Children.Add(cardFrame);

                // A 5-high box, styled by the ListItemSeprator resource, spaces consecutive cards.
                var separator = new BoxView {
                    HeightRequest = 5d
                };
                separator.SetDynamicResource(VisualElement.StyleProperty, "ListItemSeprator");
                cellLayout.Children.Add(separator);

                cell.View = cellLayout;
                return cell;
            }

            /// <summary>
            /// Helpers return a new instance on every call, because a view can have only one parent
            /// and each detail line needs its own.
            /// </summary>
            private static StackLayout CreateLineLayout() {
                return new StackLayout {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(0d),
                    Spacing = 0d,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
            }

            /// <summary>
            /// Captions are static text; the trailing spaces inside the text separate caption from
            /// value, since the line layout has zero spacing.
            /// </summary>
            private static Label CreateCaptionLabel(string text) {
                var label = new Label {
                    Text = text,
                    FontAttributes = FontAttributes.Bold,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };
                label.SetDynamicResource(Label.TextColorProperty, "PageItemSectionTextColor");
                label.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormal");
                return label;
            }

            /// <summary>
            /// The path is resolved against the cell's BindingContext, so it names a property of
            /// the card item.
            /// </summary>
            private static Label CreateValueLabel(string path) {
                var label = new Label {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };
                label.SetBinding(Label.TextProperty, path);
                label.SetDynamicResource(Label.TextColorProperty, "PageItemSectionTextColor");
                label.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormal");
                return label;
            }
        }
    }
}
