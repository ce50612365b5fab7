/*
 * Builds the row template for the appointment list; every row is a ViewCell whose views read their
 * data by property name from the list item bound to that row. The row is a bordered frame holding
 * a left selection strip and three columns (image; name, advance fee and description; duration,
 * cost, price range and a BOOK label), with an alert note below and a separator under the frame.
 * Colours, font sizes, corner radius and styles come from dynamic resources, so changing a
 * resource restyles every existing row. Tapping the row raises slectedItem_Clicked and tapping
 * BOOK raises ClickGestureRecognizer_Clicked, both handlers of this page.
 */
using Xamarin.Forms;

namespace BaseXamarinApp.Views.Appointment
{
    public partial class AppointmentListPage : ContentPage
    {
        /// <summary>
        /// The factory lambda runs each time the list needs a new cell, so each cell gets its own
        /// view tree and its own gesture recognizers.
        /// </summary>
        private DataTemplate LoadDataTemplate()
        {
            return new DataTemplate(() =>
            {
                var cell = new ViewCell();
                var rootStackLayout = new StackLayout();
                // Binding "." gives the root the cell's own binding context, which is the list
                // item; every child inherits it, so paths such as "Name" or "Cost" resolve against
                // that item and the row tap's sender carries the item.
                rootStackLayout.SetBinding(BindableObject.BindingContextProperty, ".");
                rootStackLayout.Spacing = 0;
                rootStackLayout.Padding = 0;
                rootStackLayout.BackgroundColor = Color.Transparent;
                // This template builds every row, so this resource sets the opacity of all rows,
                // not only the first.
                rootStackLayout.SetDynamicResource(VisualElement.OpacityProperty, "OpacityForFirstCell");
                var rowTapGesture = new TapGestureRecognizer
                {
                    NumberOfTapsRequired = 1,
                };
                // The sender is rootStackLayout, so the handler can get the tapped item from its
                // BindingContext.
                rowTapGesture.Tapped += slectedItem_Clicked;
                rootStackLayout.GestureRecognizers.Add(rowTapGesture);

                var frameBackground = new Frame
                {
                    HasShadow = false,
                    Padding = 0,
                    Margin = new Thickness(0, 0, 0, 0),
                };
                // Both border colour properties read the same item value, so they always show the
                // same colour.
                frameBackground.SetBinding(Frame.BorderColorProperty, "CellItemBorderColor");
                frameBackground.SetBinding(Frame.OutlineColorProperty, "CellItemBorderColor");
                frameBackground.SetBinding(VisualElement.BackgroundColorProperty, "CellBakgroundColor");
                frameBackground.SetDynamicResource(Frame.CornerRadiusProperty, "ListItemFrameCornorRadious");
                frameBackground.HorizontalOptions = LayoutOptions.FillAndExpand;
                frameBackground.VerticalOptions = LayoutOptions.FillAndExpand;

                var stackMainLayout = new StackLayout();
                stackMainLayout.Orientation = StackOrientation.Vertical;
                stackMainLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
                stackMainLayout.VerticalOptions = LayoutOptions.FillAndExpand;
                // Horizontal row with zero spacing: the BoxView added first sits flush against the
                // left edge as a coloured strip, and the content row added later fills the rest.
                var stackSelectedColorIndicator = new StackLayout();
                stackSelectedColorIndicator.Orientation = StackOrientation.Horizontal;
                stackSelectedColorIndicator.HorizontalOptions = LayoutOptions.FillAndExpand;
                stackSelectedColorIndicator.VerticalOptions = LayoutOptions.FillAndExpand;
                stackSelectedColorIndicator.Spacing = 0;
                // The padding comes from the item, so the item controls how far the strip and
                // content sit from the frame edge.
                stackSelectedColorIndicator.SetBinding(Xamarin.Forms.Layout.PaddingProperty, "ItemSelectedPadding");
                var mainContentLayout = new BoxView();
                // The strip's width comes from a resource and its colour from the item, so each
                // item can show or hide its selection marker.
                mainContentLayout.SetDynamicResource(VisualElement.WidthRequestProperty, "ListItemSelectedColorWidth");
                mainContentLayout.SetBinding(BoxView.ColorProperty, "ItemSelectedBakgroundColor");

                stackSelectedColorIndicator.Children.Add(mainContentLayout);

                var stackInfoLayout = new StackLayout();
                stackInfoLayout.Orientation = StackOrientation.Horizontal;
                stackInfoLayout.Spacing = 0;
                // The 6-unit top padding keeps the columns off the top edge of the frame.
                stackInfoLayout.Padding = new Thickness(0, 6, 0, 0);
                stackInfoLayout.BackgroundColor = Color.Transparent;
                stackInfoLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
                stackInfoLayout.VerticalOptions = LayoutOptions.FillAndExpand;
                stackInfoLayout.Margin = new Thickness(0);

                var imageCoverLayout = new StackLayout();
                imageCoverLayout.Orientation = StackOrientation.Vertical;
                imageCoverLayout.BackgroundColor = Color.Transparent;
                imageCoverLayout.Padding = new Thickness(0, 0, 0, 0);
                imageCoverLayout.HorizontalOptions = LayoutOptions.StartAndExpand;
                imageCoverLayout.VerticalOptions = LayoutOptions.StartAndExpand;
                // When ImageIsVisible is false the whole image column is hidden and the text and
                // price columns take its space.
                imageCoverLayout.SetBinding(VisualElement.IsVisibleProperty, "ImageIsVisible");

                var imgBorderFrame = new Frame();
                imgBorderFrame.Padding = 0;
                imgBorderFrame.Margin = 0;
                imgBorderFrame.HasShadow = false;
                imgBorderFrame.BackgroundColor = Color.Transparent;
                // Margin and Padding were set to 0 a few lines above; these later values take
                // effect, giving a margin of 1,1,4,1 and a padding of 5,0,5,5.
                imgBorderFrame.Margin = new Thickness(1, 1, 4, 1);
                imgBorderFrame.Padding = new Thickness(5, 0, 5, 5);
                imgBorderFrame.HorizontalOptions = LayoutOptions.StartAndExpand;
                imgBorderFrame.VerticalOptions = LayoutOptions.StartAndExpand;
                var absoluteLayout = new AbsoluteLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                };
                // AspectFill scales the picture to cover its box and crops whatever overflows.
                var imgService = new Image
                {
                    Aspect = Aspect.AspectFill,
                    IsOpaque = true,
                    HeightRequest = 92,
                    WidthRequest = 95,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                };
                // With only the position proportional, X and Y 0.5 centre the image in the
                // AbsoluteLayout, while width 90 and height 100 are absolute units.
                AbsoluteLayout.SetLayoutFlags(imgService, AbsoluteLayoutFlags.PositionProportional);
                // The image box is 90 wide by 100 high, and AbsoluteLayout sizes the image from
                // these bounds.
                AbsoluteLayout.SetLayoutBounds(imgService, new Rectangle(0.5, 0.5, 90, 100));
                imgService.SetBinding(Image.SourceProperty, "ImageSource");
                absoluteLayout.Children.Add(imgService);
                imgBorderFrame.Content = absoluteLayout;

                imageCoverLayout.Children.Add(imgBorderFrame);
                stackInfoLayout.Children.Add(imageCoverLayout);

                //Content
                var contentLayout = new StackLayout();
                contentLayout.Orientation = StackOrientation.Vertical;
                contentLayout.BackgroundColor = Color.Transparent;
                contentLayout.Spacing = 1;
                contentLayout.Padding = new Thickness(5, 0, 7, 5);
                contentLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
                // The 500 width request is a size hint; FillAndExpand lets the column share the
                // row width with the image and price columns.
                contentLayout.WidthRequest = 500;
                //Name  
                var lblBookingText = new Label();
                lblBookingText.SetBinding(Label.TextProperty, "Name");
                lblBookingText.SetBinding(Label.TextColorProperty, "CellItemTextColor");
                lblBookingText.Padding = new Thickness(5, 0, 5, 7);
                lblBookingText.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormalSmall");
                lblBookingText.FontAttributes = FontAttributes.Bold;
                lblBookingText.HorizontalTextAlignment = TextAlignment.Start;
                lblBookingText.VerticalTextAlignment = TextAlignment.Start;
                // Names longer than two lines are cut at the end with an ellipsis.
                lblBookingText.LineBreakMode = LineBreakMode.TailTruncation;
                lblBookingText.MaxLines = 2;
                lblBookingText.WidthRequest = 200;
                lblBookingText.BackgroundColor = Color.Transparent;
                contentLayout.Children.Add(lblBookingText);
                //Advance booking fee
                var lblbookingFee = new Label();
                // The format adds a prefix: a fee of 10 is shown as "Advance Booking Fee: 10". The
                // label appears only when AdvancefeeVisible is true.
                lblbookingFee.SetBinding(Label.TextProperty, "AdvanceBookingFee", stringFormat: "Advance Booking Fee: {0}");
                lblbookingFee.SetBinding(Label.TextColorProperty, "CellItemTextColor");
                lblbookingFee.Padding = new Thickness(5, 0, 5, 0);
                lblbookingFee.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormalVerySmall");
                lblbookingFee.HorizontalTextAlignment = TextAlignment.Start;
                lblbookingFee.SetBinding(VisualElement.IsVisibleProperty, "AdvancefeeVisible");
                lblbookingFee.VerticalTextAlignment = TextAlignment.Start;
                lblbookingFee.BackgroundColor = Color.Transparent;
                contentLayout.Children.Add(lblbookingFee);
                //Description
                var lblVenue = new Label();
                lblVenue.SetBinding(Label.TextProperty, "Description");
                lblVenue.SetBinding(Label.TextColorProperty, "CellItemTextColor");
                lblVenue.Padding = new Thickness(5, 0, 5, 0);
                lblVenue.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormalVerySmall");
                lblVenue.HorizontalTextAlignment = TextAlignment.Start;
                lblVenue.VerticalTextAlignment = TextAlignment.Start;
                // The fixed 50-unit height, together with MaxLines 3 and tail truncation, keeps
                // long descriptions from making rows taller.
                lblVenue.HeightRequest = 50;
                lblVenue.LineBreakMode = LineBreakMode.TailTruncation;
                lblVenue.MaxLines = 3;
                lblVenue.BackgroundColor = Color.Transparent;
                contentLayout.Children.Add(lblVenue);
                stackInfoLayout.Children.Add(contentLayout);

                //Price and discount Layout
                var stackPriceLayout = new StackLayout();
                stackPriceLayout.Orientation = StackOrientation.Vertical;
                // The extra half unit of bottom padding adds space below the BOOK frame at the
                // bottom of this column.
                stackPriceLayout.Padding = new Thickness(5, 0, 5, 5.5);
                // The 175 width request matches the duration and cost labels, so the three line up
                // on their right edges.
                stackPriceLayout.WidthRequest = 175;
                stackPriceLayout.Spacing = 0;
                stackPriceLayout.BackgroundColor = Color.Transparent;
                stackPriceLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
                stackPriceLayout.VerticalOptions = LayoutOptions.FillAndExpand;
                //Duration
                var lblServiceDuration = new Label
                {
                    Padding = new Thickness(3, 0, 5, 0),
                    FontAttributes = FontAttributes.Bold,
                    HeightRequest = 25,
                    WidthRequest = 175,
                    BackgroundColor = Color.Transparent,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    HorizontalTextAlignment = TextAlignment.End,
                    VerticalTextAlignment = TextAlignment.Start,
                };
                // "{0:F0}" rounds to a whole number, so a duration of 29.6 is shown as "30 Mins".
                lblServiceDuration.SetBinding(Label.TextProperty, "Duration", stringFormat: "{0:F0} Mins");
                lblServiceDuration.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormalSmall");
                lblServiceDuration.SetBinding(Label.TextColorProperty, "CellItemTextColor");
                stackPriceLayout.Children.Add(lblServiceDuration);

                var lblServiceCost = new Label();
                // "{0:C2}" formats as currency with two decimals, so a cost of 12.5 is shown as
                // "$12.50" under en-US culture.
                lblServiceCost.SetBinding(Label.TextProperty, "Cost", stringFormat: "{0:C2}");
                lblServiceCost.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormalSmall");
                lblServiceCost.Padding = new Thickness(0, 0, 5, 0);
                lblServiceCost.FontAttributes = FontAttributes.Bold;
                // The price colour comes from a resource, not from the item, so cost and price
                // range look the same in every row.
                lblServiceCost.SetDynamicResource(Label.TextColorProperty, "PriceColor");
                lblServiceCost.HeightRequest = 45;
                lblServiceCost.WidthRequest = 175;
                lblServiceCost.BackgroundColor = Color.Transparent;
                lblServiceCost.HorizontalOptions = LayoutOptions.EndAndExpand;
                // Word wrap lets a long currency string continue onto a second line inside the
                // 45-unit height.
                lblServiceCost.LineBreakMode = LineBreakMode.WordWrap;
                lblServiceCost.SetBinding(VisualElement.IsVisibleProperty, "CostRangeText");
                lblServiceCost.VerticalOptions = LayoutOptions.CenterAndExpand;
                lblServiceCost.HorizontalTextAlignment = TextAlignment.End;
                lblServiceCost.VerticalTextAlignment = TextAlignment.Start;

                stackPriceLayout.Children.Add(lblServiceCost);
                //Price range
                var lblCost = new Label
                {
                    Padding = new Thickness(2, 0, 5, 0),
                    FontAttributes = FontAttributes.Bold,
                    HeightRequest = 47,
                    WidthRequest = 185,
                    BackgroundColor = Color.Transparent,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalTextAlignment = TextAlignment.End,
                    VerticalTextAlignment = TextAlignment.Start,
                };
                lblCost.SetBinding(Label.TextProperty, "DisplayPriceRangeText", stringFormat: "{0:C2}");
                lblCost.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormalVerySmall");
                lblCost.SetBinding(VisualElement.IsVisibleProperty, "PriceRangeText");
                lblCost.SetDynamicResource(Label.TextColorProperty, "PriceColor");
                stackPriceLayout.Children.Add(lblCost);

                //Button layout 
                var borderButtonFrame = new Frame();
                borderButtonFrame.HasShadow = false;
                borderButtonFrame.WidthRequest = 60;
                // Style setters are applied first, and the values assigned directly on this frame
                // take precedence over them.
                borderButtonFrame.SetDynamicResource(VisualElement.StyleProperty, "ThemeSmallButtonFrameStyle");
                borderButtonFrame.Padding = new Thickness(1);
                // End on both axes pins the 60 by 20 BOOK frame to the bottom-right of the price
                // column.
                borderButtonFrame.VerticalOptions = LayoutOptions.End;
                borderButtonFrame.HorizontalOptions = LayoutOptions.End;
                borderButtonFrame.HeightRequest = 20;
                // A Label serves as the BOOK button, so the click comes from a tap gesture, not
                // from a Button event.
                var btnRecipt = new Label
                {
                    Text = "BOOK",
                };
                // The label binds its context to the same item, so the BOOK handler can read the
                // item from the sender's BindingContext.
                btnRecipt.SetBinding(BindableObject.BindingContextProperty, ".");
                btnRecipt.VerticalOptions = LayoutOptions.CenterAndExpand;
                btnRecipt.HorizontalOptions = LayoutOptions.CenterAndExpand;
                btnRecipt.Padding = new Thickness(0);
                btnRecipt.HorizontalTextAlignment = TextAlignment.Center;
                btnRecipt.VerticalTextAlignment = TextAlignment.Center;
                btnRecipt.SetDynamicResource(VisualElement.StyleProperty, "ThemeSmallFrameLabel");
                var bookTapGesture = new TapGestureRecognizer
                {
                    NumberOfTapsRequired = 1,
                };
                // This recognizer sits on the label, apart from the row's, so the BOOK action has
                // its own handler, ClickGestureRecognizer_Clicked.
                bookTapGesture.Tapped += ClickGestureRecognizer_Clicked;
                btnRecipt.GestureRecognizers.Add(bookTapGesture);

                borderButtonFrame.Content = btnRecipt;
                stackPriceLayout.Children.Add(borderButtonFrame);

                // The price column is added after the content column, so it ends up on the right
                // side of the row.
                stackInfoLayout.Children.Add(stackPriceLayout);
                // The info row goes in after the strip BoxView, which keeps the strip to its left.
                stackSelectedColorIndicator.Children.Add(stackInfoLayout);
                // The main vertical stack holds two parts in order: the indicator row and then the
                // alert label.
                stackMainLayout.Children.Add(stackSelectedColorIndicator);

                //Alert
                var lblAlertMessage = new Label
                {
                    Padding = new Thickness(10, 0, 5, 5),
                    WidthRequest = 300,
                    MaxLines = 6,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                };
                // The format puts "Alert: " before the note text. The label shows only when
                // NoteVisible is true.
                lblAlertMessage.SetBinding(Label.TextProperty, "Note", stringFormat: "Alert: {0:F0}");
                // The alert colour comes from the validation message resource, which sets it apart
                // from the item text colour.
                lblAlertMessage.SetDynamicResource(Label.TextColorProperty, "ValidationTextMsgColor");
                lblAlertMessage.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormalSmall");
                lblAlertMessage.SetBinding(VisualElement.IsVisibleProperty, "NoteVisible");
                // The alert is added after the indicator row, so it sits under the whole row
                // inside the bordered frame and spans its full width.
                stackMainLayout.Children.Add(lblAlertMessage);
                frameBackground.Content = stackMainLayout;
                rootStackLayout.Children.Add(frameBackground);
                // The separator sits outside the frame in the root stack, so it draws under the
                // border and takes its look from the ListItemSeprator style.
                var listSeprator = new BoxView();
                listSeprator.SetDynamicResource(VisualElement.StyleProperty, "ListItemSeprator");
                rootStackLayout.Children.Add(listSeprator);
                // The root stack, with the frame and then the separator, becomes the cell's view,
                // and the template returns this new cell.
                cell.View = rootStackLayout;
                return cell;
            });
        }
    }
}
