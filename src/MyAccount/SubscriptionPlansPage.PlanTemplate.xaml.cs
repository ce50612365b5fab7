/*
 * Builds in code the list-cell template for subscription plans. Each cell is a frame holding a
 * bold header bound to ItemName and a detail area of four caption-and-value rows, followed by a
 * separator bar. CreatePlanItemTemplate assembles the cell tree and calls CreateDetailRow once per
 * row. Colors, font sizes, opacity and the separator style are looked up through dynamic resource
 * keys, so they follow whatever resources are in scope and update if those resources change. Every
 * binding path resolves against the BindingContext that the list assigns to each cell.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;

namespace BaseXamarinApp.Views.MyAccount
{
    public partial class SubscriptionPlansPage : ContentPage
    {
        private static DataTemplate CreatePlanItemTemplate()
        {
            // The template is built from a factory lambda, which runs each time the list needs a
            // new cell, so each cell gets its own views and none are shared between rows.
            return new DataTemplate(() =>
            {
                var cell = new ViewCell();

                var cellLayout = new StackLayout
                {
                    Padding = new Thickness(0),
                    Spacing = 0,
                    BackgroundColor = Color.Transparent
                };

                var frame = new Frame();
                // Opacity comes from a resource key rather than a fixed value, so the resource
                // decides how faded the frame appears.
                frame.SetDynamicResource(VisualElement.OpacityProperty, "OpacityForFirstCell");
                frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageItemSectionHeadingColor");
                frame.CornerRadius = 0f;
                frame.Padding = new Thickness(0);
                frame.HasShadow = false;
#pragma warning disable CS0618
                // Both the obsolete outline color and BorderColor use the same key as the frame
                // background, so the border blends into the frame.
                frame.SetDynamicResource(Frame.OutlineColorProperty, "PageItemSectionHeadingColor");
#pragma warning restore CS0618
                frame.SetDynamicResource(Frame.BorderColorProperty, "PageItemSectionHeadingColor");
                frame.Margin = new Thickness(0, 0, 0, 0);

                var frameContent = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0, 0, 0, 0),
                    Spacing = 0
                };

                var headerLayout = new StackLayout();
                headerLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageItemSectionHeadingColor");
                headerLayout.Orientation = StackOrientation.Vertical;
                headerLayout.Padding = new Thickness(5, 2, 0, 2);
                headerLayout.Spacing = 0;
                // The header has a fixed requested height of 30, regardless of the item name's
                // length or font size.
                headerLayout.HeightRequest = 30;
                headerLayout.HorizontalOptions = LayoutOptions.Fill;
                headerLayout.VerticalOptions = LayoutOptions.Fill;

                var itemNameLabel = new Label();
                itemNameLabel.SetBinding(Label.TextProperty, new Binding("ItemName"));
                itemNameLabel.Padding = new Thickness(5);
                itemNameLabel.SetDynamicResource(Label.TextColorProperty, "PageItemSectionHeadingTextColor");
                itemNameLabel.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormalSmall");
                itemNameLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
                itemNameLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                itemNameLabel.FontAttributes = FontAttributes.Bold;
                itemNameLabel.HorizontalTextAlignment = TextAlignment.Start;
                itemNameLabel.VerticalTextAlignment = TextAlignment.Center;
                headerLayout.Children.Add(itemNameLabel);
                frameContent.Children.Add(headerLayout);

                var detailSection = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(5, 1, 0, 3)
                };
                detailSection.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageItemSectionColor");

                // The rows request a width of 320 instead of filling the cell. Their actual width
                // still depends on the layout the cell gives them.
                var detailRows = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    WidthRequest = 320,
                    Padding = new Thickness(5)
                };

                // The row spacing is zero, so the two trailing spaces in each caption are the only
                // gap between the caption and its value.
                detailRows.Children.Add(CreateDetailRow("Next Billing Date:  ", new Binding("NextBillDate"), "PageItemSectionTextColor"));
                detailRows.Children.Add(CreateDetailRow("Subscription Type:  ", new Binding("SubscriptionType"), "PageItemSectionTextColor"));
                // C2 formats Amount as currency with two decimals in the current culture. For
                // example, 9.5 shows as "$9.50" under en-US. Amount also uses the separate
                // PriceColor key instead of the usual section text color.
                detailRows.Children.Add(CreateDetailRow("Amount:  ", new Binding("Amount", stringFormat: "{0:C2}"), "PriceColor"));
                detailRows.Children.Add(CreateDetailRow("Payment Type:  ", new Binding("PaymentType"), "PageItemSectionTextColor"));

                detailSection.Children.Add(detailRows);
                frameContent.Children.Add(detailSection);
                frame.Content = frameContent;
                cellLayout.Children.Add(frame);

                var separator = new BoxView
                {
                    HeightRequest = 4
                };
                // Only the height is set locally. The separator's color and other looks come from
                // the style under this key.
                separator.SetDynamicResource(VisualElement.StyleProperty, "ListItemSeprator");
                cellLayout.Children.Add(separator);

                cell.View = cellLayout;
                return cell;
            });
        }

        /// <summary>
        /// Builds one horizontal row with a fixed bold caption and a value label. The value label
        /// takes its text from the given binding and its color from the given resource key.
        /// </summary>
        private static StackLayout CreateDetailRow(string caption, BindingBase valueBinding, string valueColorKey)
        {
            var row = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0),
                Spacing = 0,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var captionLabel = new Label
            {
                Text = caption
            };
            captionLabel.SetDynamicResource(Label.TextColorProperty, "PageItemSectionTextColor");
            // Captions and values use TextSizeNormal, while the header uses the smaller
            // TextSizeNormalSmall key.
            captionLabel.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormal");
            captionLabel.FontAttributes = FontAttributes.Bold;
            captionLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
            captionLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            row.Children.Add(captionLabel);

            var valueLabel = new Label();
            // The binding resolves against the BindingContext that this row inherits from the
            // cell, so a missing property leaves the value label empty.
            valueLabel.SetBinding(Label.TextProperty, valueBinding);
            valueLabel.SetDynamicResource(Label.TextColorProperty, valueColorKey);
            valueLabel.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormal");
            valueLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
            valueLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            row.Children.Add(valueLabel);

            return row;
        }
    }
}
