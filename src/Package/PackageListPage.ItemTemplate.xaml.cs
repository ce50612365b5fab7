/*
 * Builds in code the ViewCell shown for one package row. The row is a bordered frame holding a
 * left selection strip, a centred image, name, duration and description text, and a price column
 * with a BOOK button, followed by a separator line. Colours, padding and text come from bindings
 * on the row's binding context. Sizes, fonts, opacity, corner radius and styles come from dynamic
 * resources looked up by key, so they follow resource changes. Taps on BOOK go to the owning
 * page's Book_Clicked, which needs root to be assigned before LoadDataTemplate is called.
 */
using Xamarin.Forms;

namespace BaseXamarinApp.Views.Package
{
    public partial class PackageListPage
    {
        private sealed partial class PackageItemTemplate
        {
            /// <summary>
            /// Owning page whose Book_Clicked handler every built cell subscribes to. If it is
            /// still null when LoadDataTemplate runs, forming the delegate at the bookTap line
            /// throws a NullReferenceException.
            /// </summary>
            internal PackageListPage root;

            /// <summary>
            /// Returns a new ViewCell, typed as object, with a fresh element tree on each call, so
            /// no views are shared between rows. Containers are created first and their children
            /// are attached further down, innermost first, ending with cell.View.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var cell = new ViewCell();

                var itemLayout = new StackLayout
                {
                    Spacing = 0,
                    Padding = new Thickness(0),
                    BackgroundColor = Color.Transparent
                };
                // The opacity key is applied to every cell this method builds. The value is
                // resolved from resources once the cell joins the element tree, and it also dims
                // the separator added below.
                itemLayout.SetDynamicResource(VisualElement.OpacityProperty, "OpacityForFirstCell");

                var itemFrame = new Frame
                {
                    HasShadow = false,
                    Padding = new Thickness(0),
                    Margin = new Thickness(0, 0, 0, 0),
                    HeightRequest = 117
                };
                itemFrame.SetBinding(Frame.BorderColorProperty, new Binding { Path = "CellItemBorderColor" });
                // OutlineColor is the obsolete Xamarin.Forms alias of BorderColor. Binding both to
                // the same path keeps them equal whichever one the renderer reads.
                itemFrame.SetBinding(Frame.OutlineColorProperty, new Binding { Path = "CellItemBorderColor" });
                // Binding paths are matched by name against the item's properties exactly as
                // written. A path with no matching property leaves the default value and raises no
                // error.
                itemFrame.SetBinding(VisualElement.BackgroundColorProperty, new Binding { Path = "CellBakgroundColor" });
                itemFrame.SetDynamicResource(Frame.CornerRadiusProperty, "ListItemFrameCornorRadious");
                itemFrame.HorizontalOptions = LayoutOptions.FillAndExpand;
                itemFrame.VerticalOptions = LayoutOptions.FillAndExpand;

                var selectionLayout = new StackLayout();
                selectionLayout.SetBinding(VisualElement.BackgroundColorProperty, new Binding { Path = "CellBakgroundColor" });
                selectionLayout.Orientation = StackOrientation.Horizontal;
                selectionLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
                selectionLayout.VerticalOptions = LayoutOptions.FillAndExpand;
                selectionLayout.Spacing = 0;
                // Padding and the marker colour below are both bound from the item, so the item
                // alone decides how a selected row looks.
                selectionLayout.SetBinding(Xamarin.Forms.Layout.PaddingProperty, new Binding { Path = "ItemSelectedPadding" });

                var selectionMarker = new BoxView();
                // The marker is the first child of a horizontal stack with zero spacing. It
                // therefore draws as a vertical strip on the left edge whose width comes from the
                // resource.
                selectionMarker.SetDynamicResource(VisualElement.WidthRequestProperty, "ListItemSelectedColorWidth");
                selectionMarker.SetBinding(BoxView.ColorProperty, new Binding { Path = "ItemSelectedBakgroundColor" });
                selectionLayout.Children.Add(selectionMarker);

                var contentLayout = new StackLayout();
                contentLayout.SetBinding(VisualElement.BackgroundColorProperty, new Binding { Path = "CellBakgroundColor" });
                contentLayout.Orientation = StackOrientation.Horizontal;
                contentLayout.Spacing = 0;
                contentLayout.Margin = new Thickness(0);
                // A 5-unit left and 4-unit top inset separates the content from the selection
                // strip and the frame border.
                contentLayout.Padding = new Thickness(5, 4, 0, 0);
                contentLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
                contentLayout.VerticalOptions = LayoutOptions.FillAndExpand;

                var imageLayout = new StackLayout
                {
                    Padding = new Thickness(0, 0, 5, 0),
                    Spacing = 0,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                imageLayout.SetBinding(VisualElement.BackgroundColorProperty, new Binding { Path = "CellBakgroundColor" });

                var imageFrame = new Frame
                {
                    BackgroundColor = Color.Transparent,
                    Margin = new Thickness(1, 1, 1, 1),
                    Padding = new Thickness(0, 0, 0, 5),
                    HasShadow = false,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.StartAndExpand
                };

                var imageAbsoluteLayout = new AbsoluteLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                var packageImage = new Image
                {
                    Aspect = Aspect.AspectFit,
                    IsOpaque = true
                };
                // With PositionProportional, x and y are fractions of the free space while width
                // and height stay absolute. For example, in a 100-wide layout x = (100 - 90) * 0.5
                // = 5, so the 90×100 image is centred.
                AbsoluteLayout.SetLayoutFlags(packageImage, AbsoluteLayoutFlags.PositionProportional);
                AbsoluteLayout.SetLayoutBounds(packageImage, new Rectangle(0.5, 0.5, 90, 100));
                packageImage.SetBinding(Image.SourceProperty, new Binding { Path = "ImageSource" });
                packageImage.HeightRequest = 92;
                packageImage.WidthRequest = 95;
                packageImage.VerticalOptions = LayoutOptions.CenterAndExpand;
                packageImage.HorizontalOptions = LayoutOptions.CenterAndExpand;
                imageAbsoluteLayout.Children.Add(packageImage);
                imageFrame.Content = imageAbsoluteLayout;
                imageLayout.Children.Add(imageFrame);
                contentLayout.Children.Add(imageLayout);

                var detailsLayout = new StackLayout
                {
                    Padding = new Thickness(2, 5, 4, 0),
                    Spacing = 0,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                detailsLayout.SetBinding(VisualElement.BackgroundColorProperty, new Binding { Path = "CellBakgroundColor" });
                // The 300 width request together with FillAndExpand lets the text column take most
                // of the row's width after the image.
                detailsLayout.WidthRequest = 300;

                var nameLabel = new Label();
                nameLabel.SetBinding(Label.TextProperty, new Binding { Path = "Name" });
                nameLabel.SetBinding(Label.TextColorProperty, new Binding { Path = "CellItemTextColor" });
                nameLabel.Padding = new Thickness(5, 0, 5, 0);
                nameLabel.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormalSmall");
                nameLabel.FontAttributes = FontAttributes.Bold;
                nameLabel.HorizontalTextAlignment = TextAlignment.Start;
                nameLabel.VerticalTextAlignment = TextAlignment.Start;
                // Long names are cut off with an ellipsis at the end instead of wrapping past the
                // 35-unit height.
                nameLabel.LineBreakMode = LineBreakMode.TailTruncation;
                nameLabel.HeightRequest = 35;
                nameLabel.WidthRequest = 300;
                nameLabel.BackgroundColor = Color.Transparent;
                detailsLayout.Children.Add(nameLabel);

                var durationLabel = new Label();
                // The format wraps the bound value. For example, a Duration of "2 hours" displays
                // as "Duration: 2 hours".
                durationLabel.SetBinding(Label.TextProperty, new Binding { StringFormat = "Duration: {0}", Path = "Duration" });
                durationLabel.SetBinding(Label.TextColorProperty, new Binding { Path = "CellItemTextColor" });
                durationLabel.Padding = new Thickness(5, 0, 5, 0);
                durationLabel.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormalVerySmall");
                durationLabel.FontAttributes = FontAttributes.None;
                durationLabel.HorizontalTextAlignment = TextAlignment.Start;
                durationLabel.HeightRequest = 20;
                durationLabel.VerticalTextAlignment = TextAlignment.Start;
                durationLabel.BackgroundColor = Color.Transparent;
                detailsLayout.Children.Add(durationLabel);

                // The minimum height reserves room for the description even when Details is short
                // or empty.
                var descriptionLayout = new StackLayout { Spacing = 0, Padding = new Thickness(0), MinimumHeightRequest = 45 };

                var descriptionLabel = new Label();
                descriptionLabel.SetBinding(Label.TextProperty, new Binding { Path = "Details" });
                descriptionLabel.SetBinding(Label.TextColorProperty, new Binding { Path = "CellItemTextColor" });
                descriptionLabel.Padding = new Thickness(5, 0, 5, 0);
                descriptionLabel.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormalVerySmall");
                descriptionLabel.FontAttributes = FontAttributes.None;
                descriptionLabel.HorizontalTextAlignment = TextAlignment.Start;
                descriptionLabel.BackgroundColor = Color.Transparent;
                // Text sits at the bottom of its area. Combined with MaxLines 3 and
                // TailTruncation, it shows up to three lines and ends longer text with an
                // ellipsis.
                descriptionLabel.VerticalTextAlignment = TextAlignment.End;
                descriptionLabel.MinimumHeightRequest = 45;
                descriptionLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
                descriptionLabel.LineBreakMode = LineBreakMode.TailTruncation;
                descriptionLabel.MaxLines = 3;
                descriptionLayout.Children.Add(descriptionLabel);

                detailsLayout.Children.Add(descriptionLayout);
                contentLayout.Children.Add(detailsLayout);

                var priceLayout = new StackLayout();
                priceLayout.SetBinding(VisualElement.BackgroundColorProperty, new Binding { Path = "CellBakgroundColor" });
                priceLayout.Orientation = StackOrientation.Vertical;
                priceLayout.WidthRequest = 120;
                priceLayout.Spacing = 1;
                priceLayout.Padding = new Thickness(0, 5, 12, 11);

                var priceLabel = new Label();
                // C2 formats Price as currency with two decimals. For example, 12.5 shows as
                // "$12.50" under en-US formatting.
                priceLabel.SetBinding(Label.TextProperty, new Binding { StringFormat = "{0:C2}", Path = "Price" });
                priceLabel.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormalSmall");
                priceLabel.Padding = new Thickness(2, 0, 0, 0);
                priceLabel.FontAttributes = FontAttributes.Bold;
                // The colour comes from a resource instead of the CellItemTextColor binding, so
                // the price keeps the same colour in every row.
                priceLabel.SetDynamicResource(Label.TextColorProperty, "PriceColor");
                priceLabel.HeightRequest = 25;
                priceLabel.WidthRequest = 175;
                priceLabel.BackgroundColor = Color.Transparent;
                priceLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
                priceLabel.VerticalOptions = LayoutOptions.StartAndExpand;
                priceLabel.HorizontalTextAlignment = TextAlignment.End;
                priceLabel.VerticalTextAlignment = TextAlignment.Start;
                priceLayout.Children.Add(priceLabel);

                var bookFrame = new Frame
                {
                    HasShadow = false,
                    WidthRequest = 60,
                    Margin = new Thickness(0, 0, 0, 0)
                };
                bookFrame.SetDynamicResource(VisualElement.StyleProperty, "ThemeSmallButtonFrameStyle");
                // Values set directly on the element override setters from the style applied
                // above. Padding, the layout options and the 22 height therefore win over the
                // style.
                bookFrame.Padding = new Thickness(0);
                bookFrame.VerticalOptions = LayoutOptions.EndAndExpand;
                bookFrame.HorizontalOptions = LayoutOptions.EndAndExpand;
                bookFrame.HeightRequest = 22;

                var bookLabel = new Label
                {
                    Text = "BOOK",
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Padding = new Thickness(0),
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                bookLabel.SetDynamicResource(VisualElement.StyleProperty, "ThemeSmallFrameLabel");

                // The recognizer is on the label, not the frame, so only taps on the label area
                // fire it. The sender is the label, whose inherited BindingContext is the row's
                // item.
                var bookTap = new TapGestureRecognizer();
                // Each cell adds its own subscription, and the recognizer keeps a reference to
                // root for as long as the cell lives.
                bookTap.Tapped += root.Book_Clicked;
                bookTap.NumberOfTapsRequired = 1;
                bookLabel.GestureRecognizers.Add(bookTap);

                bookFrame.Content = bookLabel;
                priceLayout.Children.Add(bookFrame);
                contentLayout.Children.Add(priceLayout);
                // Content is added after the marker so the strip stays leftmost in the horizontal
                // selection layout.
                selectionLayout.Children.Add(contentLayout);
                itemFrame.Content = selectionLayout;
                itemLayout.Children.Add(itemFrame);

                // The separator sits outside the bordered frame, inside the outer stack, so it is
                // drawn below the frame rather than within its border.
                var separator = new BoxView();
                separator.SetDynamicResource(VisualElement.StyleProperty, "ListItemSeprator");
                itemLayout.Children.Add(separator);

                // The cell's binding context flows down to every bound child, and this is how the
                // item's properties reach each binding set above.
                cell.View = itemLayout;
                return cell;
            }
        }
    }
}
