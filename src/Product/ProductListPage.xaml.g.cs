using Xamarin.Forms;

namespace BaseXamarinApp.Views.Product
{
    public partial class ProductListPage : ContentPage
    {
        internal object LoadDataTemplate()
        {
            var cell = new ViewCell();

            var cellLayout = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(0),
                BackgroundColor = Color.Transparent
            };
            cellLayout.SetDynamicResource(VisualElement.OpacityProperty, "OpacityForFirstCell");

            var cellFrame = new Frame
            {
                HasShadow = false,
                Padding = new Thickness(0),
                Margin = new Thickness(0, 0, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            cellFrame.SetBinding(Frame.BorderColorProperty, "CellItemBorderColor");
            cellFrame.SetBinding(Frame.OutlineColorProperty, "CellItemBorderColor");
            cellFrame.SetBinding(VisualElement.BackgroundColorProperty, "CellBakgroundColor");
            cellFrame.SetDynamicResource(Frame.CornerRadiusProperty, "ListItemFrameCornorRadious");

            var selectionLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0
            };
            selectionLayout.SetBinding(Xamarin.Forms.Layout.PaddingProperty, "ItemSelectedPadding");
            selectionLayout.SetBinding(VisualElement.BackgroundColorProperty, "CellBakgroundColor");

            var selectionMarker = new BoxView();
            selectionMarker.SetDynamicResource(VisualElement.WidthRequestProperty, "ListItemSelectedColorWidth");
            selectionMarker.SetBinding(BoxView.ColorProperty, "ItemSelectedBakgroundColor");
            selectionLayout.Children.Add(selectionMarker);

            var contentLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                Margin = new Thickness(0),
                Padding = new Thickness(0, 6, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            contentLayout.SetBinding(VisualElement.BackgroundColorProperty, "CellBakgroundColor");

            var imageLayout = new StackLayout
            {
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(0, 0, 0, 0),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            imageLayout.SetBinding(VisualElement.IsVisibleProperty, "ImageIsVisible");

            var imageFrame = new Frame
            {
                BackgroundColor = Color.Transparent,
                HasShadow = false,
                Margin = new Thickness(1, 1, 4, 1),
                Padding = new Thickness(5, 0, 5, 5),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };

            var imageContainer = new AbsoluteLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var productImage = new Image
            {
                Aspect = Aspect.AspectFill,
                IsOpaque = true,
                HeightRequest = 91,
                WidthRequest = 95,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            AbsoluteLayout.SetLayoutFlags(productImage, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(productImage, new Rectangle(0.5, 0.5, 90, 100));
            productImage.SetBinding(Image.SourceProperty, "ImageSource");

            imageContainer.Children.Add(productImage);
            imageFrame.Content = imageContainer;
            imageLayout.Children.Add(imageFrame);
            contentLayout.Children.Add(imageLayout);

            var detailsLayout = new StackLayout
            {
                Padding = new Thickness(5, 0, 7, 5),
                Spacing = 1,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
                Orientation = StackOrientation.Horizontal
            };

            var textLayout = new StackLayout
            {
                WidthRequest = 270,
                Padding = new Thickness(0),
                Spacing = 1,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HeightRequest = 110
            };

            var nameLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FontAttributes = FontAttributes.Bold,
                FontSize = 14,
                LineBreakMode = LineBreakMode.WordWrap,
                HeightRequest = 41,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Start
            };
            nameLabel.SetBinding(Label.TextProperty, new Binding("Name", stringFormat: "{0:Substring(0,10)}"));
            nameLabel.SetBinding(Label.TextColorProperty, "CellItemTextColor");
            textLayout.Children.Add(nameLabel);

            var regularPriceLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Start,
                HeightRequest = 25
            };
            regularPriceLabel.SetBinding(Label.TextProperty, "RegularPriceDisplay");
            regularPriceLabel.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormalSmall");
            regularPriceLabel.SetBinding(Label.TextColorProperty, "CellItemTextColor");
            regularPriceLabel.SetBinding(Label.TextDecorationsProperty, "RegularPriceStrike");
            textLayout.Children.Add(regularPriceLabel);

            var priceLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HeightRequest = 25,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Start
            };
            priceLabel.SetBinding(Label.TextProperty, new Binding("Price", stringFormat: "{0:c2}"));
            priceLabel.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormal");
            priceLabel.SetDynamicResource(Label.TextColorProperty, "PriceColor");
            textLayout.Children.Add(priceLabel);

            var colorsLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(2, 0, 0, 2),
                Padding = new Thickness(2),
                Spacing = 10,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            colorsLayout.SetBinding(VisualElement.IsVisibleProperty, "IsDisplayColor1");
            colorsLayout.Children.Add(CreateColorSwatch("DisplayColor1", "IsDisplayColor1"));
            colorsLayout.Children.Add(CreateColorSwatch("DisplayColor2", "IsDisplayColor2"));
            colorsLayout.Children.Add(CreateColorSwatch("DisplayColor3", "IsDisplayColor3"));
            textLayout.Children.Add(colorsLayout);
            detailsLayout.Children.Add(textLayout);

            var buyLayout = new StackLayout
            {
                MinimumHeightRequest = 20,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                WidthRequest = 70,
                Padding = new Thickness(0),
                BackgroundColor = Color.Transparent
            };

            var buyFrame = new Frame
            {
                HasShadow = false,
                WidthRequest = 70
            };
            buyFrame.SetBinding(VisualElement.IsVisibleProperty, "IsBookEnabled");
            buyFrame.SetDynamicResource(VisualElement.StyleProperty, "ThemeSmallButtonFrameStyle");
            buyFrame.Padding = new Thickness(1);
            buyFrame.VerticalOptions = LayoutOptions.End;
            buyFrame.HorizontalOptions = LayoutOptions.EndAndExpand;
            buyFrame.HeightRequest = 20;

            var buyLabel = new Label
            {
                Text = "BUY",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(0),
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            buyLabel.SetDynamicResource(VisualElement.StyleProperty, "ThemeSmallFrameLabel");

            var buyTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            buyTap.Tapped += Button_Clicked;
            buyLabel.GestureRecognizers.Add(buyTap);

            buyFrame.Content = buyLabel;
            buyLayout.Children.Add(buyFrame);
            detailsLayout.Children.Add(buyLayout);
            contentLayout.Children.Add(detailsLayout);
            selectionLayout.Children.Add(contentLayout);
            cellFrame.Content = selectionLayout;
            cellLayout.Children.Add(cellFrame);

            var separator = new BoxView();
            separator.SetDynamicResource(VisualElement.StyleProperty, "ListItemSeprator");
            cellLayout.Children.Add(separator);

            cell.View = cellLayout;
            return cell;
        }

        private static BoxView CreateColorSwatch(string colorPath, string visiblePath)
        {
            var swatch = new BoxView
            {
                CornerRadius = new CornerRadius(2),
                WidthRequest = 15,
                HeightRequest = 15,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            swatch.SetBinding(BoxView.ColorProperty, colorPath);
            swatch.SetBinding(VisualElement.IsVisibleProperty, visiblePath);
            return swatch;
        }
    }
}
