/*
 * Builds the row template for a list on this page: each row is a fixed-height cell holding a
 * borderless frame with the item's full name on the left and two small tappable icons on the
 * right. Background color, text color, the name and which icons show are all bound to properties
 * of each row's item. Taps on either icon go to page-level handlers rather than to the item.
 * Opacity and font size are dynamic resources, so changing those resource values at runtime
 * restyles rows already on screen.
 */
using Xamarin.Forms;

namespace BaseXamarinApp.Views.FamilyMember
{
    public partial class MySelfandSomeoneElse : ContentPage
    {
        /// <summary>
        /// The factory lambda runs once for each cell the list creates, so every row gets its own
        /// views and gesture recognizers; only the handler methods on the page are shared across
        /// rows.
        /// </summary>
        private DataTemplate CreateListItemTemplate()
        {
            DataTemplate listItemTemplate = new DataTemplate(() =>
            {
                // A ViewCell's Height is honored only when the list allows uneven row heights;
                // otherwise the list's own row height decides.
                ViewCell viewCell = new ViewCell()
                {
                    Height = 50
                };

                StackLayout outerStack = new StackLayout()
                {
                    Padding = new Thickness(0, 0, 0, 0),
                    Spacing = 0,
                    BackgroundColor = Color.Transparent
                };

                {
                    Frame frame = new Frame()
                    {
                        HasShadow = false,
                        Padding = new Thickness(0),
                        CornerRadius = 0,
                        Margin = new Thickness(0, 0, 0, 0),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand
                    };
                    // The key is looked up in the resource dictionaries above this element; if it
                    // is not found, the frame keeps the default opacity of 1.
                    frame.SetDynamicResource(VisualElement.OpacityProperty, "OpacityForFirstCell");
                    // Binding paths are plain strings resolved at runtime against the row's item,
                    // so this spelling must match the item's property exactly or the background
                    // silently stays at its default.
                    frame.SetBinding(VisualElement.BackgroundColorProperty, new Binding("CellBakgroundColor"));

                    {
                        StackLayout innerStack = new StackLayout()
                        {
                            Orientation = StackOrientation.Horizontal,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            Padding = new Thickness(10, 5, 5, 5)
                        };

                        {
                            StackLayout innerStackFirst = new StackLayout()
                            {
                                Padding = new Thickness(0),
                                Spacing = 0,
                                Orientation = StackOrientation.Vertical,
                                VerticalOptions = LayoutOptions.Center,
                                BackgroundColor = Color.Transparent
                            };

                            {
                                // With a width request of 355 and tail truncation, a name longer
                                // than that width ends in an ellipsis instead of wrapping inside
                                // the 50-unit row.
                                Label fullNameLabel = new Label()
                                {
                                    Padding = new Thickness(0, 0, 0, 0),
                                    HorizontalTextAlignment = TextAlignment.Start,
                                    VerticalTextAlignment = TextAlignment.Center,
                                    LineBreakMode = LineBreakMode.TailTruncation,
                                    WidthRequest = 355
                                };
                                fullNameLabel.SetBinding(Label.TextProperty, new Binding("FullName"));
                                fullNameLabel.SetBinding(Label.TextColorProperty, new Binding("CellItemTextColor"));
                                fullNameLabel.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormal");
                                innerStackFirst.Children.Add(fullNameLabel);
                            }

                            innerStack.Children.Add(innerStackFirst);
                        }

                        {
                            // EndAndExpand pushes the icon group to the right end of the
                            // horizontal row, and the right padding of 10 keeps it off the frame's
                            // edge.
                            StackLayout outerStackSecond = new StackLayout()
                            {
                                Padding = new Thickness(0, 0, 10, 0),
                                Spacing = 0,
                                BackgroundColor = Color.Transparent,
                                Orientation = StackOrientation.Horizontal,
                                HorizontalOptions = LayoutOptions.EndAndExpand,
                                VerticalOptions = LayoutOptions.Center
                            };

                            Image checkBtnImage = new Image()
                            {
                                VerticalOptions = LayoutOptions.EndAndExpand,
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                Source = "checkIcon.png",
                                WidthRequest = 20,
                                HeightRequest = 20,
                                BackgroundColor = Color.Transparent,
                                StyleId = "checkBtnSomeoneElse"
                            };
                            // Each icon's visibility comes from its own flag, so an item can show
                            // the check, the add icon, both side by side, or neither.
                            checkBtnImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsCheckIconVisible"));

                            var tapGestureRecognizerCheckBtn = new TapGestureRecognizer();
                            // The page handler is attached to a fresh recognizer for each row; the
                            // tapped image is passed as the sender, and its binding context is
                            // that row's item.
                            tapGestureRecognizerCheckBtn.Tapped += this.checkBtnSomeoneElse_Clicked;
                            checkBtnImage.GestureRecognizers.Add(tapGestureRecognizerCheckBtn);

                            Image addBtnImage = new Image()
                            {
                                VerticalOptions = LayoutOptions.EndAndExpand,
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                Source = "addIcon.png",
                                WidthRequest = 20,
                                HeightRequest = 20,
                                BackgroundColor = Color.Transparent,
                                StyleId = "addBtnSelfSomeoneElse"
                            };
                            addBtnImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsAddIconVisible"));

                            var tapGestureRecognizerAddBtn = new TapGestureRecognizer();
                            tapGestureRecognizerAddBtn.Tapped += this.addBtnSelfSomeoneElse_Clicked;
                            addBtnImage.GestureRecognizers.Add(tapGestureRecognizerAddBtn);

                            // Children are added in this order, so when both icons are visible the
                            // check icon sits to the left of the add icon.
                            outerStackSecond.Children.Add(checkBtnImage);
                            outerStackSecond.Children.Add(addBtnImage);
                            innerStack.Children.Add(outerStackSecond);
                        }

                        frame.Content = innerStack;
                    }

                    outerStack.Children.Add(frame);
                }

                // The outer stack has zero padding and spacing, so the frame fills the whole cell.
                viewCell.View = outerStack;
                return viewCell;
            });
            return listItemTemplate;
        }
    }
}
