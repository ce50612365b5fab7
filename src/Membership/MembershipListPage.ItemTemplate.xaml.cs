/*
 * Builds, in code, the cell layout that the page's membership list uses for each item, and
 * installs it as that list's item template when the page is constructed. The template factory
 * assembles a nested tree of stack layouts, frames, an image and labels. Text, colours, padding,
 * visibility and image source are bound to properties of each row's item. Font sizes, opacity,
 * styles and some widths are read from dynamic resource keys. A one-tap recognizer on the "BOOK"
 * label routes taps to the page's Book_Clicked handler.
 */
using System;
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Unity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Membership
{
    public partial class MembershipListPage : ContentPage
    {
        /// <summary>
        /// Shared by every cell the template builds; it turns invariant strings such as "Bold" or
        /// "None" into FontAttributes values, so a misspelled string fails at cell creation rather
        /// than at compile time.
        /// </summary>
        private readonly FontAttributesConverter fontAtrConverter = new FontAttributesConverter();
        /// <summary>
        /// Also shared across cells; it maps "Start", "Center" and "End" to TextAlignment values
        /// for the labels below.
        /// </summary>
        private readonly TextAlignmentConverter textAlignmentConverter = new TextAlignmentConverter();

        /// <summary>
        /// InitializeComponent must run first so that MembershipList exists before its item
        /// template is set.
        /// </summary>
        public MembershipListPage()
        {
            InitializeComponent();
            // LoadDataTemplate is declared to return object, so the cast recovers the DataTemplate
            // it actually builds.
            MembershipList.ItemTemplate = (DataTemplate)LoadDataTemplate();
        }

        /// <summary>
        /// Returns a template rather than a view: the lambda below does not run here but each time
        /// the list asks the template for a new cell, so every row gets its own independent view
        /// tree.
        /// </summary>
        public object LoadDataTemplate()
        {
            // Every binding inside the factory has a path but no source, so it resolves against
            // the BindingContext the list assigns to the cell, which is the row's item; property
            // names that do not exist on the item leave the target at its default without
            // throwing.
            DataTemplate listItemTemplate = new DataTemplate(() => 
           {

               // Create views with bindings for displaying each property.

               StackLayout horizontalLayout = new StackLayout();
               // Despite its name this stack keeps the default vertical orientation: it stacks the
               // bordered card above the separator added at the end of the factory.
               horizontalLayout.Spacing = 0;
               horizontalLayout.Padding = 0;
               horizontalLayout.BackgroundColor = Color.Transparent;
               // The same resource key is applied to every cell built here, and changing the
               // resource at runtime updates all existing cells at once.
               horizontalLayout.SetDynamicResource(VisualElement.OpacityProperty, "OpacityForFirstCell");


               Frame borderFrame = new Frame();
               borderFrame.HasShadow = false;
               borderFrame.Padding = 0;
               borderFrame.Margin = new Thickness(0, 0, 0, 0);
               // A fixed height keeps every row the same size regardless of how much text the
               // bound Details value holds.
               borderFrame.HeightRequest = 117;
               borderFrame.SetDynamicResource(Frame.CornerRadiusProperty, "ListItemFrameCornorRadious");
               borderFrame.SetBinding(VisualElement.BackgroundColorProperty, new Binding("CellBakgroundColor"));
               // Border and outline colour are both bound to the same item property, so the two
               // frame colour properties always show the same value.
               borderFrame.SetBinding(Frame.BorderColorProperty, new Binding("CellItemBorderColor"));
               borderFrame.SetBinding(Frame.OutlineColorProperty, new Binding("CellItemBorderColor"));
               borderFrame.HorizontalOptions = LayoutOptions.FillAndExpand;
               borderFrame.VerticalOptions = LayoutOptions.FillAndExpand;



               // A horizontal row with the coloured selection bar on the left and the card body
               // (horizontalLayout7) to its right; its padding comes from the item, so the item
               // can change the inset of the whole row.
               StackLayout selectedColorBarColor = new StackLayout();
               selectedColorBarColor.Orientation = StackOrientation.Horizontal;
               selectedColorBarColor.HorizontalOptions = LayoutOptions.FillAndExpand;
               selectedColorBarColor.VerticalOptions = LayoutOptions.FillAndExpand;
               selectedColorBarColor.Spacing = 0;
               selectedColorBarColor.SetBinding(Xamarin.Forms.Layout.PaddingProperty, new Binding("ItemSelectedPadding"));
               BoxView boxView = new BoxView();
               // The bar's colour comes from the item while its width comes from a resource, so
               // the item controls the highlight and the theme controls its size.
               boxView.SetBinding(BoxView.ColorProperty, new Binding("ItemSelectedBakgroundColor"));
               boxView.SetDynamicResource(VisualElement.WidthRequestProperty, "ListItemSelectedColorWidth");
               selectedColorBarColor.Children.Add(boxView);


               StackLayout horizontalLayout7 = new StackLayout();
               horizontalLayout7.Spacing = 0;
               // Thickness takes left, top, right, bottom here: 4 left, 5 top, 9 right, 7 bottom.
               horizontalLayout7.Padding = new Thickness(4, 5, 9, 7);
               horizontalLayout7.Orientation = StackOrientation.Horizontal;
               horizontalLayout7.BackgroundColor = Color.Transparent;
               horizontalLayout7.HorizontalOptions = LayoutOptions.FillAndExpand;
               horizontalLayout7.VerticalOptions = LayoutOptions.FillAndExpand;
               horizontalLayout7.Margin = new Thickness(0);


               StackLayout imgContLayout = new StackLayout();
               // When the item reports false for ImageIsVisible the whole image column is hidden
               // and no longer takes up space in the row.
               imgContLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("ImageIsVisible"));
               imgContLayout.BackgroundColor = Color.Transparent;
               imgContLayout.Padding = new Thickness(0, 0, 0, 10);
               imgContLayout.HorizontalOptions = LayoutOptions.StartAndExpand;
               imgContLayout.VerticalOptions = LayoutOptions.StartAndExpand;

               Frame imgFrame = new Frame();
               imgFrame.BackgroundColor = Color.Transparent;
               imgFrame.HasShadow = false;
               imgFrame.Margin = new Thickness(1, 1, 4, 1);
               imgFrame.Padding = new Thickness(1, 0, 0, 1);
               imgFrame.HorizontalOptions = LayoutOptions.StartAndExpand;
               imgFrame.VerticalOptions = LayoutOptions.StartAndExpand;
               AbsoluteLayout absoulteContainer = new AbsoluteLayout();
               absoulteContainer.VerticalOptions = LayoutOptions.FillAndExpand;
               absoulteContainer.HorizontalOptions = LayoutOptions.FillAndExpand;
               Image img = new Image();
               img.Aspect = Aspect.AspectFill;
               img.IsOpaque = true;
               // PositionProportional makes the 0.5, 0.5 in the bounds mean "centred" in the
               // container, while the 90 and 100 stay absolute width and height units.
               AbsoluteLayout.SetLayoutFlags(img, AbsoluteLayoutFlags.PositionProportional);
               AbsoluteLayout.SetLayoutBounds(img, new Rectangle(.5, .5, 90, 100));
               img.SetBinding(Image.SourceProperty, new Binding("ImageSource"));
               img.HeightRequest = 92;
               img.WidthRequest = 95;
               img.VerticalOptions = LayoutOptions.CenterAndExpand;
               img.HorizontalOptions = LayoutOptions.CenterAndExpand;
               absoulteContainer.Children.Add(img);
               imgFrame.Content = absoulteContainer;
               imgContLayout.Children.Add(imgFrame);
               horizontalLayout7.Children.Add(imgContLayout);

               StackLayout verticalLayout3 = new StackLayout();
               verticalLayout3.Orientation = StackOrientation.Vertical;
               verticalLayout3.BackgroundColor = Color.Transparent;
               verticalLayout3.Spacing = 0;
               verticalLayout3.Padding = new Thickness(4, 0, 0, 3);
               verticalLayout3.HorizontalOptions = LayoutOptions.FillAndExpand;
               // The wide width request lets this text column claim most of the row; the
               // FillAndExpand options let it shrink to fit beside the image and price columns.
               verticalLayout3.WidthRequest = 500;


               Label id = new Label();
               id.SetBinding(Label.TextProperty, new Binding("Name"));
               id.SetBinding(Label.TextColorProperty, new Binding("CellItemTextColor"));

               id.Padding = new Thickness(5, 0, 5, 0);
               id.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormalSmall");
               id.FontAttributes = (FontAttributes)fontAtrConverter.ConvertFromInvariantString("Bold");
               id.HorizontalTextAlignment = (TextAlignment)textAlignmentConverter.ConvertFromInvariantString("Start");
               id.VerticalTextAlignment = (TextAlignment)textAlignmentConverter.ConvertFromInvariantString("Start");
               // With TailTruncation a long Name is cut with an ellipsis instead of growing the
               // fixed 55-unit label height.
               id.LineBreakMode = LineBreakMode.TailTruncation;
               id.HeightRequest = 55;
               id.WidthRequest = 200;
               id.BackgroundColor = Color.Transparent;

               verticalLayout3.Children.Add(id);
               Label dueBy = new Label();
               // StringFormat wraps the bound value, so a Duration of "12 months" shows as
               // "Duration: 12 months".
               dueBy.SetBinding(Label.TextProperty, new Binding("Duration", BindingMode.Default, null, null, "Duration: {0}"));
               dueBy.SetBinding(Label.TextColorProperty, new Binding("CellItemTextColor"));

               dueBy.Padding = new Thickness(5, 0, 5, 0);
               dueBy.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormalVerySmall");
               dueBy.FontAttributes = (FontAttributes)fontAtrConverter.ConvertFromInvariantString("None");
               dueBy.HorizontalTextAlignment = (TextAlignment)textAlignmentConverter.ConvertFromInvariantString("Start");
               dueBy.VerticalTextAlignment = (TextAlignment)textAlignmentConverter.ConvertFromInvariantString("End");
               dueBy.WidthRequest = 400;
               dueBy.BackgroundColor = Color.Transparent;
               dueBy.HeightRequest = 20;
               verticalLayout3.Children.Add(dueBy);

               StackLayout stackLayout = new StackLayout();
               stackLayout.Spacing = 0;
               stackLayout.Padding = new Thickness(0);
               // EndAndExpand pushes this stack, and the Details label in it, to the bottom of the
               // text column.
               stackLayout.VerticalOptions = LayoutOptions.EndAndExpand;
               Label label = new Label();
               label.SetBinding(Label.TextProperty, new Binding("Details"));
               label.SetBinding(Label.TextColorProperty, new Binding("CellItemTextColor"));
               label.Padding = new Thickness(5, 0, 5, 0);
               label.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormalVerySmall");
               label.FontAttributes = (FontAttributes)fontAtrConverter.ConvertFromInvariantString("None");
               label.HorizontalTextAlignment = (TextAlignment)textAlignmentConverter.ConvertFromInvariantString("Start");
               label.BackgroundColor = Color.Transparent;
               label.VerticalTextAlignment = (TextAlignment)textAlignmentConverter.ConvertFromInvariantString("End");
               label.HeightRequest = 50;
               label.HorizontalOptions = LayoutOptions.FillAndExpand;
               label.LineBreakMode = LineBreakMode.TailTruncation;
               // Up to three lines fit in the 50-unit height; text beyond that is truncated at the
               // tail.
               label.MaxLines = 3;
               stackLayout.Children.Add(label);
               verticalLayout3.Children.Add(stackLayout);

               horizontalLayout7.Children.Add(verticalLayout3);

               StackLayout priceStackConatiner = new StackLayout();
               priceStackConatiner.Orientation = StackOrientation.Vertical;
               priceStackConatiner.Padding = new Thickness(5, 0, 0, 0);
               priceStackConatiner.WidthRequest = 175;
               priceStackConatiner.Spacing = 0;
               priceStackConatiner.BackgroundColor = Color.Transparent;
               priceStackConatiner.HorizontalOptions = LayoutOptions.FillAndExpand;
               priceStackConatiner.VerticalOptions = LayoutOptions.FillAndExpand;

               Label price = new Label();
               // The C2 format renders the bound Price as currency with two decimals in the
               // current culture, e.g. 12.5 shows as $12.50 under en-US.
               price.SetBinding(Label.TextProperty, new Binding("Price", BindingMode.Default, null, null, "{0:C2}"));
               price.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormalSmall");
               price.Padding = new Thickness(2, 0, 1, 0);
               price.FontAttributes = (FontAttributes)fontAtrConverter.ConvertFromInvariantString("Bold");
               // Unlike the other labels, the price colour comes from the theme resource rather
               // than from the item, so it does not follow CellItemTextColor.
               price.SetDynamicResource(Label.TextColorProperty, "PriceColor");
               price.HeightRequest = 25;
               price.WidthRequest = 175;
               price.BackgroundColor = Color.Transparent;
               price.HorizontalOptions = LayoutOptions.EndAndExpand;
               price.VerticalOptions = LayoutOptions.StartAndExpand;
               price.HorizontalTextAlignment = (TextAlignment)textAlignmentConverter.ConvertFromInvariantString("End");
               price.VerticalTextAlignment = (TextAlignment)textAlignmentConverter.ConvertFromInvariantString("Start");
               priceStackConatiner.Children.Add(price);

               Label signupType = new Label();
               signupType.SetBinding(Label.TextProperty, new Binding("SignupType"));
               signupType.Padding = new Thickness(0, 0, 1, 0);
               signupType.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormalVeryVerySmall");
               signupType.SetBinding(Label.TextColorProperty, new Binding("CellItemTextColor"));
               signupType.FontAttributes = (FontAttributes)fontAtrConverter.ConvertFromInvariantString("None");
               signupType.FontFamily = "";
               signupType.HeightRequest = 25;
               signupType.WidthRequest = 80;
               signupType.HorizontalOptions = LayoutOptions.End;
               signupType.VerticalOptions = LayoutOptions.Start;
               signupType.HorizontalTextAlignment = (TextAlignment)textAlignmentConverter.ConvertFromInvariantString("End");
               signupType.VerticalTextAlignment = (TextAlignment)textAlignmentConverter.ConvertFromInvariantString("Start");
               priceStackConatiner.Children.Add(signupType);

               // The small framed "BOOK" control is anchored at the bottom right of the price
               // column by its End vertical option and EndAndExpand horizontal option.
               Frame bookFrame = new Frame();
               bookFrame.HasShadow = false;
               bookFrame.WidthRequest = 60;
               bookFrame.SetDynamicResource(VisualElement.StyleProperty, "ThemeSmallButtonFrameStyle");
               bookFrame.Padding = 0;
               bookFrame.Margin = new Thickness(0, 0, 0, 3);
               bookFrame.VerticalOptions = LayoutOptions.End;
               bookFrame.HorizontalOptions = LayoutOptions.EndAndExpand;
               bookFrame.HeightRequest = 22;
               Label bookLbl = new Label();
               bookLbl.Text = "BOOK";
               bookLbl.VerticalOptions = LayoutOptions.CenterAndExpand;
               bookLbl.HorizontalOptions = LayoutOptions.CenterAndExpand;
               bookLbl.Padding = new Thickness(0);
               bookLbl.HorizontalTextAlignment = (TextAlignment)textAlignmentConverter.ConvertFromInvariantString("Center");
               bookLbl.VerticalTextAlignment = (TextAlignment)textAlignmentConverter.ConvertFromInvariantString("Center");

               bookLbl.SetDynamicResource(VisualElement.StyleProperty, "ThemeSmallFrameLabel");
               TapGestureRecognizer tgrId = new TapGestureRecognizer();
               // The handler is an instance method of this page, so every cell's recognizer refers
               // back to the same page; the sender is this label, whose inherited BindingContext
               // is the row's item.
               tgrId.Tapped += new EventHandler(this.Book_Clicked);
               // Only the label carries the recognizer, so taps that land on the frame padding
               // around the label do not reach the handler.
               tgrId.NumberOfTapsRequired = 1;

               bookLbl.GestureRecognizers.Add(tgrId);
               bookFrame.Content = bookLbl;
               priceStackConatiner.Children.Add(bookFrame);
               horizontalLayout7.Children.Add(priceStackConatiner);

               // The card body is added after the selection bar, so the bar stays on the left edge
               // of the row.
               selectedColorBarColor.Children.Add(horizontalLayout7);
               borderFrame.Content = selectedColorBarColor;
               horizontalLayout.Children.Add(borderFrame);


               // Added after the card in the vertical outer stack, the separator draws below each
               // row, with its look taken entirely from the ListItemSeprator style resource.
               BoxView seprator = new BoxView();
               seprator.SetDynamicResource(VisualElement.StyleProperty, "ListItemSeprator");
               horizontalLayout.Children.Add(seprator);

               //creat a view cell
               return new ViewCell { View = horizontalLayout };
           });
            // The same template instance is reused for all rows; each call to this method creates
            // a new one.
            return listItemTemplate;
        }
    }
}
