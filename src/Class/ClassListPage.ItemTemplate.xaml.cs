/*
 * Builds in code the group header and item templates for the page's ClassList, assigning them
 * right after the XAML is loaded. Each class row is a ViewCell made of nested layouts. Texts,
 * colors, paddings and visibility flags are bound by property name to the row's item, and sizes,
 * font sizes and styles come from resource keys. A row is a framed horizontal strip holding a
 * selection marker, an optional image, a three-line text column and a right-hand column with
 * seats, requirement, price and a booking control, with a separator underneath. A tap on the
 * booking label goes to the page's TapGestureRecognizer_Tapped_BookClass handler.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Class
{
    public partial class ClassListPage : ContentPage
    {

        /// <summary>
        /// InitializeComponent must run first because ClassList is the XAML-named list, and it is
        /// only assigned while the XAML loads; calling CreateCustomList earlier would dereference a
        /// null field.
        /// </summary>
        public ClassListPage()
        {
            InitializeComponent();
            this.CreateCustomList();
        }

        /// <summary>
        /// Replaces both templates of the XAML list at once, so any templates declared in markup
        /// are overwritten by the code-built ones.
        /// </summary>
        private void CreateCustomList()
        {
            ClassList.GroupHeaderTemplate = CreateGroupHeaderTemplate();
            ClassList.ItemTemplate = CreateClassItemTemplate();
        }

        /// <summary>
        /// The lambda runs each time the list needs a new cell, so every row gets its own view tree
        /// and its own tap subscription. All the string-path bindings below resolve against
        /// whatever item the list sets as that cell's BindingContext.
        /// </summary>
        private DataTemplate CreateClassItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var cellLayout = new StackLayout
                {
                    Spacing = 0,
                    Padding = new Thickness(0),
                    BackgroundColor = Color.Transparent
                };
                // A dynamic resource keeps following the key, so changing "OpacityForFirstCell" in
                // the resources at runtime changes the opacity of every row built from this
                // template.
                cellLayout.SetDynamicResource(VisualElement.OpacityProperty, "OpacityForFirstCell");

                // The fixed HeightRequest of 117 sets each row's height, and zero padding lets the
                // selection layout fill the frame edge to edge.
                var itemFrame = new Frame
                {
                    HasShadow = false,
                    Padding = new Thickness(0),
                    Margin = new Thickness(0, 0, 0, 0),
                    HeightRequest = 117,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                // Both the border and outline color properties read the same item value, so either
                // one that the platform renderer uses gets the item's color.
                itemFrame.SetBinding(Frame.BorderColorProperty, "CellItemBorderColor");
                itemFrame.SetBinding(Frame.OutlineColorProperty, "CellItemBorderColor");
                itemFrame.SetBinding(VisualElement.BackgroundColorProperty, "CellBakgroundColor");
                itemFrame.SetDynamicResource(Frame.CornerRadiusProperty, "ListItemFrameCornorRadious");

                // Horizontal strip whose padding comes from the item. It places the selection
                // marker to the left of the content, so an item can show its selected state by
                // changing ItemSelectedPadding and ItemSelectedBakgroundColor.
                var selectionLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Spacing = 0
                };
                selectionLayout.SetBinding(Xamarin.Forms.Layout.PaddingProperty, "ItemSelectedPadding");

                // The marker's width comes from a resource and its color from the item. With a
                // transparent color it takes up space but shows nothing.
                var selectedMarker = new BoxView();
                selectedMarker.SetDynamicResource(VisualElement.WidthRequestProperty, "ListItemSelectedColorWidth");
                selectedMarker.SetBinding(BoxView.ColorProperty, "ItemSelectedBakgroundColor");
                selectionLayout.Children.Add(selectedMarker);

                var contentLayout = new StackLayout
                {
                    Spacing = 0,
                    Padding = new Thickness(4, 5, 9, 7),
                    Orientation = StackOrientation.Horizontal,
                    BackgroundColor = Color.Transparent,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Margin = new Thickness(0)
                };

                // Hiding this wrapper through ImageIsVisible removes the whole image column,
                // including its padding, so the text column moves left into that space.
                var imageLayout = new StackLayout
                {
                    BackgroundColor = Color.Transparent,
                    Padding = new Thickness(0, 0, 3, 10),
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.StartAndExpand
                };
                imageLayout.SetBinding(VisualElement.IsVisibleProperty, "ImageIsVisible");

                var imageFrame = new Frame
                {
                    BackgroundColor = Color.Transparent,
                    HasShadow = false,
                    Margin = new Thickness(1, 1, 4, 1),
                    Padding = new Thickness(0, 0, 0, 1),
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.StartAndExpand
                };

                var imageAbsoluteLayout = new AbsoluteLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                var classImage = new Image
                {
                    Aspect = Aspect.AspectFill,
                    IsOpaque = true,
                    HeightRequest = 92,
                    WidthRequest = 95,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };
                // Only the position is proportional, so 0.5, 0.5 centers the image while 90 and
                // 100 stay absolute units. Because those sizes are not AutoSize, the layout sizes
                // the image 90 wide by 100 tall from these bounds rather than from its requests.
                AbsoluteLayout.SetLayoutFlags(classImage, AbsoluteLayoutFlags.PositionProportional);
                AbsoluteLayout.SetLayoutBounds(classImage, new Rectangle(0.5, 0.5, 90, 100));
                classImage.SetBinding(Image.SourceProperty, "ImageSource");
                imageAbsoluteLayout.Children.Add(classImage);

                imageFrame.Content = imageAbsoluteLayout;
                imageLayout.Children.Add(imageFrame);
                contentLayout.Children.Add(imageLayout);

                // The middle column expands between the image and detail columns. Its width
                // request of 500 only asks for space, and the siblings' requests limit how much it
                // actually gets.
                var textLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0,
                    BackgroundColor = Color.Transparent,
                    Padding = new Thickness(0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    WidthRequest = 500
                };

                // The name is kept to one bold line and cut with a trailing ellipsis, so a long
                // class name cannot push the category and description down.
                var nameLabel = new Label
                {
                    Padding = new Thickness(5, 0, 0, 0),
                    FontAttributes = FontAttributes.Bold,
                    HorizontalTextAlignment = TextAlignment.Start,
                    MaxLines = 1,
                    BackgroundColor = Color.Transparent,
                    VerticalTextAlignment = TextAlignment.Start,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    WidthRequest = 200,
                    HeightRequest = 30
                };
                nameLabel.SetBinding(Label.TextProperty, "Name");
                nameLabel.SetBinding(Label.TextColorProperty, "CellItemTextColor");
                nameLabel.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormalSmall");
                textLayout.Children.Add(nameLabel);

                // The category text is aligned to the bottom of its 32-unit slot, which places it
                // just above the description.
                var categoryLabel = new Label
                {
                    HeightRequest = 32,
                    Padding = new Thickness(5, 0, 0, 0),
                    FontAttributes = FontAttributes.None,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.End,
                    BackgroundColor = Color.Transparent
                };
                categoryLabel.SetBinding(Label.TextProperty, "CategoryName");
                categoryLabel.SetBinding(Label.TextColorProperty, "CellItemTextColor");
                categoryLabel.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormalVerySmall");
                textLayout.Children.Add(categoryLabel);

                // The description shows at most three lines in a 50-unit box, and anything longer
                // is cut with a trailing ellipsis.
                var descriptionLabel = new Label
                {
                    Padding = new Thickness(5, 0, 5, 0),
                    FontAttributes = FontAttributes.None,
                    HeightRequest = 50,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.End,
                    MaxLines = 3,
                    BackgroundColor = Color.Transparent
                };
                descriptionLabel.SetBinding(Label.TextProperty, "Description");
                descriptionLabel.SetBinding(Label.TextColorProperty, "CellItemTextColor");
                descriptionLabel.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormalVerySmall");
                textLayout.Children.Add(descriptionLabel);

                contentLayout.Children.Add(textLayout);

                // Right-hand column with a width request of 175. Its children are aligned to the
                // end, so seats, requirement and price line up on the right edge.
                var detailLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Padding = new Thickness(5, 1, 2, 3.5),
                    WidthRequest = 175,
                    Spacing = 1,
                    BackgroundColor = Color.Transparent,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                var availableLabel = new Label
                {
                    Padding = new Thickness(2, 0, 0, 0),
                    HeightRequest = 20,
                    WidthRequest = 100,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.End,
                    VerticalTextAlignment = TextAlignment.Start
                };
                // The string format inserts the item's value, so AvailableSeats of 12 shows
                // "Available: 12".
                availableLabel.SetBinding(Label.TextProperty, new Binding("AvailableSeats", stringFormat: "Available: {0}"));
                // This label and the full badge below use two separate item flags, IsClassNotFull
                // and IsClassFull. The item must keep them opposite, or both or neither will show.
                availableLabel.SetBinding(VisualElement.IsVisibleProperty, "IsClassNotFull");
                availableLabel.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormalVerySmall");
                availableLabel.SetBinding(Label.TextColorProperty, "CellItemTextColor");
                detailLayout.Children.Add(availableLabel);

                // A fixed red badge with constant text. This template attaches no Clicked handler
                // or command to it, so it only displays state.
                var classFullButton = new Button
                {
                    Text = "Class is full",
                    Padding = new Thickness(2, 0, 0, 0),
                    CornerRadius = 5,
                    BackgroundColor = Color.FromHex("#D9534F"),
                    WidthRequest = 70,
                    HeightRequest = 20,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Start
                };
                classFullButton.SetBinding(VisualElement.IsVisibleProperty, "IsClassFull");
                classFullButton.SetDynamicResource(Button.FontSizeProperty, "TextSizeNormalVerySmall");
                classFullButton.SetBinding(Button.TextColorProperty, "CellItemTextColor");
                detailLayout.Children.Add(classFullButton);

                var requirementLabel = new Label
                {
                    Padding = new Thickness(2, 0, 0, 0),
                    HeightRequest = 25,
                    WidthRequest = 75,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.End,
                    VerticalTextAlignment = TextAlignment.Start
                };
                // The requirement text is shown exactly as the item supplies it, right-aligned in
                // a 75-wide slot.
                requirementLabel.SetBinding(Label.TextProperty, "ClassSignupRequirementType");
                requirementLabel.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormalVerySmall");
                requirementLabel.SetBinding(Label.TextColorProperty, "CellItemTextColor");
                detailLayout.Children.Add(requirementLabel);

                var priceLabel = new Label
                {
                    Padding = new Thickness(2, 0, 0, 0),
                    FontAttributes = FontAttributes.Bold,
                    HeightRequest = 25,
                    WidthRequest = 85,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalTextAlignment = TextAlignment.End,
                    VerticalTextAlignment = TextAlignment.End
                };
                // "{0:C2}" formats DiscountedPrice as currency with two decimals in the current
                // culture; under en-US a value of 12.5 becomes "$12.50".
                priceLabel.SetBinding(Label.TextProperty, new Binding("DiscountedPrice", stringFormat: "{0:C2}"));
                priceLabel.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormalSmall");
                priceLabel.SetDynamicResource(Label.TextColorProperty, "PriceColor");
                // The single price and the range below each have their own visibility flag,
                // "_isPrice" and "_isPriceRange", so the item chooses which price form appears.
                priceLabel.SetBinding(VisualElement.IsVisibleProperty, "_isPrice");
                detailLayout.Children.Add(priceLabel);

                var priceRangeLabel = new Label
                {
                    Padding = new Thickness(2, 0, 0, 0),
                    FontAttributes = FontAttributes.Bold,
                    HeightRequest = 25,
                    WidthRequest = 100,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalTextAlignment = TextAlignment.End,
                    VerticalTextAlignment = TextAlignment.End
                };
                // PriceRange is shown as ready-made text and cut with a trailing ellipsis when it
                // exceeds the 100-wide slot.
                priceRangeLabel.SetBinding(Label.TextProperty, "PriceRange");
                priceRangeLabel.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormalSmall");
                priceRangeLabel.SetDynamicResource(Label.TextColorProperty, "PriceColor");
                priceRangeLabel.SetBinding(VisualElement.IsVisibleProperty, "_isPriceRange");
                detailLayout.Children.Add(priceRangeLabel);

                // The booking control is a small styled frame at the bottom right. IsBookEnabled
                // hides it completely, instead of disabling it, when the item does not allow
                // booking.
                var bookFrame = new Frame
                {
                    HasShadow = false,
                    WidthRequest = 60,
                    Margin = new Thickness(0, 0, 0, 0),
                    Padding = new Thickness(0),
                    VerticalOptions = LayoutOptions.End,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    HeightRequest = 22
                };
                bookFrame.SetBinding(VisualElement.IsVisibleProperty, "IsBookEnabled");
                bookFrame.SetDynamicResource(VisualElement.StyleProperty, "ThemeSmallButtonFrameStyle");

                // The button caption comes from the item's BookButtonName, so each row can show
                // its own label text.
                var bookLabel = new Label
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Padding = new Thickness(0),
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                bookLabel.SetBinding(Label.TextProperty, "BookButtonName");
                bookLabel.SetDynamicResource(VisualElement.StyleProperty, "ThemeSmallFrameLabel");

                // The recognizer is attached to the label, not the frame, so only a single tap on
                // the label's area fires it. The sender is that label, and it inherits the row's
                // item as its BindingContext.
                var bookTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                bookTap.Tapped += TapGestureRecognizer_Tapped_BookClass;
                bookLabel.GestureRecognizers.Add(bookTap);

                bookFrame.Content = bookLabel;
                detailLayout.Children.Add(bookFrame);

                // The tree is assembled from the inside out: the columns go into contentLayout,
                // which sits next to the marker in selectionLayout, which fills the item frame
                // inside the outer cell layout.
                contentLayout.Children.Add(detailLayout);
                selectionLayout.Children.Add(contentLayout);
                itemFrame.Content = selectionLayout;
                cellLayout.Children.Add(itemFrame);

                // The separator is added after the frame, so it sits below each row, with its look
                // fully set by the "ListItemSeprator" style.
                var separator = new BoxView();
                separator.SetDynamicResource(VisualElement.StyleProperty, "ListItemSeprator");
                cellLayout.Children.Add(separator);

                // A new ViewCell wraps each freshly built tree, so no views are shared between
                // rows.
                return new ViewCell { View = cellLayout };
            });
        }
    }
}
