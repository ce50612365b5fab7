/*
 * Builds, in code, the list cell that shows one invoice: a flat framed block with a heading strip
 * (caption, invoice number, date) over a body of three currency rows, followed by a separator bar.
 * Colors, opacity and the separator style are looked up by dynamic resource key, so they follow
 * the page's resources and update when those change. All texts except the captions come from
 * bindings on the cell's binding context, which supplies InvoiceNumber, InvoiceDate, DueAmount,
 * PaidAmount and Balance. CreateInvoiceCell assembles the tree and leaves label construction to
 * the two helpers.
 */
using BaseXamarinApp.Model;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.MyAccount
{
    public partial class AccountSummaryPage : ContentPage
    {
        // Item template of the invoice list.
        private static ViewCell CreateInvoiceCell()
        {
            // Zero radius, padding and margin with no shadow give a plain rectangle whose look
            // comes only from the resources set below.
            var frame = new Frame
            {
                CornerRadius = 0f,
                Padding = new Thickness(0),
                HasShadow = false,
                Margin = new Thickness(0, 0, 0, 0)
            };
            frame.SetDynamicResource(VisualElement.OpacityProperty, "OpacityForFirstCell");
            frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "GridRowFirstColor");
#pragma warning disable CS0618
            frame.SetDynamicResource(Frame.OutlineColorProperty, "PageItemSectionHeadingColor");
#pragma warning restore CS0618
            frame.SetDynamicResource(Frame.BorderColorProperty, "PageItemSectionHeadingColor");

            var content = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                WidthRequest = 500,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(0),
                Spacing = 0,
                BackgroundColor = Color.Transparent
            };

            var header = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 30,
                Padding = new Thickness(10, 5, 12, 5)
            };
            header.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageItemSectionHeadingColor");

            var invoiceCaption = CreateHeaderLabel(TextAlignment.Start, LayoutOptions.Start);
            invoiceCaption.Text = "Invoice #:";
            header.Children.Add(invoiceCaption);

            // StartAndExpand lets the number take the spare header width, which pushes the date
            // label to the right edge.
            var invoiceNumber = CreateHeaderLabel(TextAlignment.Start, LayoutOptions.StartAndExpand);
            // "{0}" shows the value as plain text, e.g. 1042 becomes "1042".
            invoiceNumber.SetBinding(Label.TextProperty, new Binding("InvoiceNumber", stringFormat: "{0}"));
            header.Children.Add(invoiceNumber);

            var invoiceDate = CreateHeaderLabel(TextAlignment.End, LayoutOptions.End);
            // No format is given, so the date appears as its default text conversion.
            invoiceDate.SetBinding(Label.TextProperty, new Binding("InvoiceDate"));
            header.Children.Add(invoiceDate);

            content.Children.Add(header);

            var body = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(12, 0, 10, 0)
            };
            body.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageItemSectionColor");

            var amounts = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(0, 7, 7, 7),
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            // A path the context lacks does not throw; that row's value label simply stays empty.
            amounts.Children.Add(CreateAmountRow("Amount Due: ", "DueAmount"));
            amounts.Children.Add(CreateAmountRow("Amount Paid: ", "PaidAmount"));
            amounts.Children.Add(CreateAmountRow("Balance: ", "Balance"));

            body.Children.Add(amounts);
            content.Children.Add(body);
            frame.Content = content;

            var separator = new BoxView { HeightRequest = 4 };
            separator.SetDynamicResource(VisualElement.StyleProperty, "ListItemSeprator");

            var root = new StackLayout
            {
                Padding = new Thickness(0),
                Spacing = 0,
                BackgroundColor = Color.Transparent
            };
            // The frame is added first, so the separator always sits below each invoice.
            root.Children.Add(frame);
            root.Children.Add(separator);

            // Each call builds a new tree, so no element is shared between cells.
            return new ViewCell { View = root };
        }

        /// <summary>
        /// Callers choose the text alignment and placement so one label style serves the left
        /// caption and number as well as the right-aligned date.
        /// </summary>
        private static Label CreateHeaderLabel(TextAlignment textAlignment, LayoutOptions horizontalOptions)
        {
            var label = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 14,
                HorizontalTextAlignment = textAlignment,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = horizontalOptions
            };
            label.SetDynamicResource(Label.TextColorProperty, "PageItemSectionHeadingTextColor");
            return label;
        }

        /// <summary>
        /// Caption and value sit side by side, both start-aligned, so the value follows right after
        /// the caption text.
        /// </summary>
        private static StackLayout CreateAmountRow(string caption, string path)
        {
            var captionLabel = new Label
            {
                Text = caption,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = 15,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            captionLabel.SetDynamicResource(Label.TextColorProperty, "PageItemSectionTextColor");

            var valueLabel = new Label
            {
                FontSize = 15,
                HorizontalTextAlignment = TextAlignment.Start,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            // "{0:C2}" formats a number as currency with two decimals in the current culture, e.g.
            // 1234.5 shows as $1,234.50 under en-US.
            valueLabel.SetBinding(Label.TextProperty, new Binding(path, stringFormat: "{0:C2}"));
            valueLabel.SetDynamicResource(Label.TextColorProperty, "PriceColor");

            var row = new StackLayout { Orientation = StackOrientation.Horizontal };
            row.Children.Add(captionLabel);
            row.Children.Add(valueLabel);
            return row;
        }
    }
}
