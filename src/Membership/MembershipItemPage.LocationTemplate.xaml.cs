/*
 * Builds in code the row template for one location entry: a leading icon glyph, the item's
 * LocationName text and a trailing icon glyph, laid out in a horizontal row inside a bordered
 * Frame wrapped in a ViewCell. Colours, font family, font size and icon styles come from dynamic
 * resources, so changing those resource entries restyles rows already on screen. The template
 * keeps no state of its own. The only per-item data is the LocationName binding, which each cell
 * resolves against its own binding context.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Membership
{
    public partial class MembershipItemPage : ContentPage
    {
        /// <summary>
        /// Static, so the template depends on nothing in a page instance, and each call returns a
        /// new DataTemplate.
        /// </summary>
        private static DataTemplate CreateLocationItemTemplate()
        {
            // The factory lambda runs once for each cell created, so every row gets its own
            // element tree instead of sharing controls.
            return new DataTemplate(() =>
            {
                // The text is a private-use character, so it shows as an icon only when the font
                // resource applied below has a glyph for it.
                var down = new Label
                {
                    StyleId = "down",
                    Text = "\uE94B",
                    WidthRequest = 35d,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    HeightRequest = 35d,
                    FontSize = 25d,
                    VerticalTextAlignment = TextAlignment.Center,
                    Margin = new Thickness(0d),
                    Padding = new Thickness(8d, 0d, 0d, 0d)
                };
                // These values are looked up by key in the resource dictionaries at run time and
                // update whenever those entries change.
                down.SetDynamicResource(Label.FontFamilyProperty, "Fonticomoon");
                down.SetDynamicResource(VisualElement.StyleProperty, "StartFaIcons");
                down.SetDynamicResource(Label.TextColorProperty, "PageThemePrimaryButonTextColor");

                // Keeps the icon vertically centred in the row, and StartAndExpand gives this
                // column a share of any spare row width.
                var iconLayout = new StackLayout
                {
                    Padding = new Thickness(0d),
                    Spacing = 0d,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    BackgroundColor = Color.Transparent
                };
                iconLayout.Children.Add(down);

                var nameLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    FontAttributes = FontAttributes.None,
                    VerticalTextAlignment = TextAlignment.Center
                };
                // Resolves against each cell's item. If the item has no LocationName property, the
                // label stays empty.
                nameLabel.SetBinding(Label.TextProperty, "LocationName");
                nameLabel.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormal");
                nameLabel.SetDynamicResource(Label.TextColorProperty, "PageThemePrimaryButonTextColor");

                // Both this column and the icon column use StartAndExpand, so the row's leftover
                // width is divided between them.
                var nameLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    WidthRequest = 330d,
                    Padding = new Thickness(5d, 5d, 5d, 8d),
                    Spacing = 0d,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    BackgroundColor = Color.Transparent
                };
                nameLayout.Children.Add(nameLabel);

                // End without Expand keeps this glyph at its natural width at the row's trailing
                // edge.
                var arrowLabel = new Label
                {
                    Text = "\uE90A",
                    Padding = new Thickness(0d, 0d, 10d, 0d),
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(0d)
                };
                arrowLabel.SetDynamicResource(VisualElement.StyleProperty, "FaIcons");
                arrowLabel.SetDynamicResource(Label.FontFamilyProperty, "Fonticomoon");
                arrowLabel.SetDynamicResource(Label.TextColorProperty, "PageThemePrimaryButonTextColor");

                // The order of the Add calls sets the left-to-right order: icon column, name
                // column, trailing glyph.
                var rowLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(0d),
                    Spacing = 0d,
                    BackgroundColor = Color.Transparent,
                    Margin = new Thickness(0d),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                rowLayout.Children.Add(iconLayout);
                rowLayout.Children.Add(nameLayout);
                rowLayout.Children.Add(arrowLabel);

                // The 2-unit bottom margin leaves a gap between consecutive rows. With no shadow
                // and zero padding, the border sits tight around the row.
                var frame = new Frame
                {
                    HasShadow = false,
                    Padding = new Thickness(0d),
                    Margin = new Thickness(0d, 0d, 0d, 2d),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Content = rowLayout
                };
#pragma warning disable CS0618
                // OutlineColorProperty is marked obsolete, so CS0618 is suppressed. It and
                // BorderColorProperty are bound to the same key, so the border colour comes
                // through either property.
                frame.SetDynamicResource(Frame.OutlineColorProperty, "PageThemePrimaryButtonFrameColor");
#pragma warning restore CS0618
                frame.SetDynamicResource(Frame.BorderColorProperty, "PageThemePrimaryButtonFrameColor");
                frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageThemePrimaryButonColor");

                var cellLayout = new StackLayout
                {
                    Padding = new Thickness(0d),
                    Spacing = 0d,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                cellLayout.Children.Add(frame);

                // 53 is the cell's requested row height. It applies when the hosting list allows
                // rows of differing heights.
                return new ViewCell
                {
                    Height = 53d,
                    View = cellLayout
                };
            });
        }
    }
}
