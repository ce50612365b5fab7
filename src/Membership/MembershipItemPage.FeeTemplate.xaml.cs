/*
 * Builds the visual for one fee row as a non-interactive ViewCell. It holds a one-row,
 * three-column grid whose labels show an item's title, plan and price. Each label binds by
 * property name to whatever item becomes the cell's binding context. Font sizes and colours come
 * from dynamic resources, so they update when the resource dictionary changes.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Membership
{
    public partial class MembershipItemPage : ContentPage
    {
        private sealed partial class FeeCellTemplate
        {
            /// <summary>
            /// Each call creates a new grid, labels and cell, so rows never share views; the cell
            /// is returned typed as object.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var grid = new Grid
                {
                    Margin = new Thickness(0)
                };
                // The dynamic resource key is looked up in the application's resources.
                grid.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageItemSectionColor");
                grid.Padding = new Thickness(10, 2, 5, 5);
                grid.RowSpacing = 0;
                // Fixed widths of 180 and 80 for title and plan leave the remaining width to the
                // price column.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(180) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(80) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                // The single row is fixed at 40 high, so wrapped title text has only that height.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });

                var titleLabel = new Label
                {
                    Margin = new Thickness(0),
                    HorizontalTextAlignment = TextAlignment.Start
                };
                Grid.SetColumn(titleLabel, 0);
                titleLabel.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormalSmall");
                titleLabel.VerticalTextAlignment = TextAlignment.Start;
                titleLabel.SetDynamicResource(Label.TextColorProperty, "PageItemSectionTextColor");
                titleLabel.LineBreakMode = LineBreakMode.WordWrap;
                // Matching the 180 column width makes word wrapping break at the column edge.
                titleLabel.WidthRequest = 180;
                titleLabel.SetBinding(Label.TextProperty, "Title");
                grid.Children.Add(titleLabel);

                var planLabel = new Label
                {
                    Margin = new Thickness(0),
                    HorizontalTextAlignment = TextAlignment.Start
                };
                Grid.SetColumn(planLabel, 1);
                planLabel.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormalSmall");
                planLabel.VerticalTextAlignment = TextAlignment.Start;
                planLabel.SetDynamicResource(Label.TextColorProperty, "PageItemSectionTextColor");
                // These bindings resolve against each item's binding context; an item without the
                // named property leaves the label blank.
                planLabel.SetBinding(Label.TextProperty, "Plan");
                grid.Children.Add(planLabel);

                var priceLabel = new Label
                {
                    Margin = new Thickness(0),
                    HorizontalTextAlignment = TextAlignment.Start
                };
                Grid.SetColumn(priceLabel, 2);
                priceLabel.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormalSmall");
                priceLabel.VerticalTextAlignment = TextAlignment.Start;
                priceLabel.SetDynamicResource(Label.TextColorProperty, "PriceColor");
                priceLabel.WidthRequest = 150;
                priceLabel.SetBinding(Label.TextProperty, "PricePlusRegFee");
                grid.Children.Add(priceLabel);

                // A disabled cell does not respond to taps, so the rows are display-only.
                var cell = new ViewCell
                {
                    IsEnabled = false,
                    View = grid
                };
                return cell;
            }
        }
    }
}
