/*
 * Builds one list row entirely in code and returns it as a fresh ViewCell. The cell is 50 units
 * tall and holds a vertical stack with two children: a bordered frame, then a thin transparent
 * spacer. Inside the frame, a horizontal row holds a leading icon label, a name label bound to
 * LocationName, and a trailing icon label. Colors, fonts, styles and corner radius are taken from
 * dynamic resource keys, so they follow the app's resource dictionaries at runtime.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Package
{
    public partial class PackageItemPage : ContentPage
    {
        /// <summary>
        /// Every call creates a new tree of controls with its own name scope, so no view is shared
        /// between rows.
        /// </summary>
        private static object LoadLocationItemTemplate()
        {
            var cell = new ViewCell
            {
                Height = 50d
            };

            // Each cell gets its own scope, so the name "locationIcon" is registered once per cell
            // and rows cannot clash over it.
            var nameScope = new NameScope();
            NameScope.SetNameScope(cell, nameScope);

            var container = new StackLayout
            {
                Padding = new Thickness(0d),
                Spacing = 0d,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent
            };

            var frame = new Frame
            {
                HasShadow = false,
                Padding = new Thickness(0d),
                Margin = new Thickness(0d, 0d, 0d, 0d),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // The outline and border colors read the same key, so the frame edge gets that color
            // through either property.
            frame.SetDynamicResource(Frame.OutlineColorProperty, "PageThemePrimaryButtonFrameColor");
            frame.SetDynamicResource(Frame.BorderColorProperty, "PageThemePrimaryButtonFrameColor");
            // A dynamic resource keeps tracking the key, so replacing the dictionary entry later
            // recolors existing rows.
            frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageThemePrimaryButonColor");
            frame.SetDynamicResource(Frame.CornerRadiusProperty, "ListItemFrameCornorRadious");

            var row = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0d),
                Spacing = 0d,
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(0d),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var iconLayout = new StackLayout
            {
                Padding = new Thickness(0d),
                Spacing = 0d,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent
            };

            // The text is a single icon-font code point. It only renders as an icon through the
            // font family set below, inside a 30 by 30 box with 5 units of left padding.
            var locationIcon = new Label
            {
                Text = "\uE94B",
                WidthRequest = 30d,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                HeightRequest = 30d,
                FontSize = 24d,
                VerticalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0d),
                Padding = new Thickness(5d, 0d, 0d, 0d)
            };
            ((INameScope)nameScope).RegisterName("locationIcon", locationIcon);
            // StyleId is filled only when it is unset, so an id that is already present is kept.
            if (locationIcon.StyleId == null)
            {
                locationIcon.StyleId = "locationIcon";
            }
            locationIcon.SetDynamicResource(Label.FontFamilyProperty, "Fonticomoon");
            // Local values such as FontSize 24 set above take precedence over any matching setters
            // in this style.
            locationIcon.SetDynamicResource(VisualElement.StyleProperty, "StartFaIcons");
            locationIcon.SetDynamicResource(Label.TextColorProperty, "PageThemePrimaryButonTextColor");
            iconLayout.Children.Add(locationIcon);
            row.Children.Add(iconLayout);

            // StartAndExpand lets this column take the spare width in the row, which pushes the
            // End-aligned arrow to the right edge.
            var nameLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                WidthRequest = 350d,
                Padding = new Thickness(10d, 5d, 5d, 5d),
                Spacing = 0d,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.Transparent
            };

            var nameLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontAttributes = FontAttributes.None,
                VerticalTextAlignment = TextAlignment.Center
            };
            // The path is resolved against the cell's binding context. If the item has no
            // LocationName, the label stays blank.
            nameLabel.SetBinding(Label.TextProperty, "LocationName");
            nameLabel.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormal");
            nameLabel.SetDynamicResource(Label.TextColorProperty, "PageThemePrimaryButonTextColor");
            nameLayout.Children.Add(nameLabel);
            row.Children.Add(nameLayout);

            // The 10 units of right padding keep the trailing icon away from the frame's rounded
            // edge.
            var arrowIcon = new Label
            {
                Text = "\uE90A",
                Padding = new Thickness(0d, 0d, 10d, 0d),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0d)
            };
            arrowIcon.SetDynamicResource(VisualElement.StyleProperty, "FaIcons");
            arrowIcon.SetDynamicResource(Label.FontFamilyProperty, "Fonticomoon");
            arrowIcon.SetDynamicResource(Label.TextColorProperty, "PageThemePrimaryButonTextColor");
            row.Children.Add(arrowIcon);

            frame.Content = row;
            container.Children.Add(frame);

            // The transparent 3-unit box leaves a visible gap between consecutive frames inside
            // the 50-unit cell.
            var separator = new BoxView
            {
                HeightRequest = 3d,
                Color = Color.Transparent
            };
            container.Children.Add(separator);

            cell.View = container;
            return cell;
        }
    }
}
