/*
 * Builds, in code, the view cell that shows one invoice in a list: a heading strip with the
 * invoice number and date, a body with the amount and payment status, and a narrow action column
 * with a tappable icon and a check/uncheck pair. Text, visibility and selection state come from
 * bindings resolved against whatever object becomes the cell's BindingContext, while colors,
 * fonts, opacity and the separator style are looked up by key from the page's resources at run
 * time. Taps on the icons are routed to the page's own handlers, so every cell built here shares
 * those handlers.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace BaseXamarinApp.Views.MyAccount
{
    public partial class MyInvoicePage : ContentPage
    {
        /// <summary>
        /// Each call creates a fresh, independent cell tree, so no control here is shared between
        /// rows; the result is typed as object and holds a ViewCell.
        /// </summary>
        internal object LoadInvoiceItemTemplate()
        {
            var headerNumberCaption = new Label
            {
                Text = "Invoice #:",
                FontAttributes = FontAttributes.Bold,
                FontSize = 14,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            // Dynamic resources are looked up by key when the label is attached, and updated again
            // if the resource value later changes, so a theme switch recolors existing rows.
            headerNumberCaption.SetDynamicResource(Label.TextColorProperty, "PageItemSectionHeadingTextColor");

            // StartAndExpand lets the number take the leftover width of the header, which pushes
            // the date label to the right edge.
            var headerNumber = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 14,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            // The "{0}" format only turns the bound value into its plain string form; the number
            // 1042, for example, is shown as "1042".
            headerNumber.SetBinding(Label.TextProperty, new Binding("InvoiceNumber", stringFormat: "{0}"));
            headerNumber.SetDynamicResource(Label.TextColorProperty, "PageItemSectionHeadingTextColor");

            var headerDate = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 14,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.End
            };
            // The property name is used exactly as spelled here; the binding must match the item's
            // property name, or the label stays empty.
            headerDate.SetBinding(Label.TextProperty, new Binding("InvocideDisplayDate"));
            headerDate.SetDynamicResource(Label.TextColorProperty, "PageItemSectionHeadingTextColor");

            // The fixed 30 height keeps every header strip the same size whatever the font metrics
            // are.
            var header = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 30,
                Padding = new Thickness(10, 5, 12, 5)
            };
            header.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageItemSectionHeadingColor");
            header.Children.Add(headerNumberCaption);
            header.Children.Add(headerNumber);
            header.Children.Add(headerDate);

            var amountCaption = new Label
            {
                Text = "Amount: ",
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = 15,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            amountCaption.SetDynamicResource(Label.TextColorProperty, "PageItemSectionTextColor");

            var amount = new Label
            {
                FontSize = 15,
                HorizontalTextAlignment = TextAlignment.Start,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            // The C2 format uses the current culture, so an amount of 1234.5 shows as "$1,234.50"
            // under en-US and with other symbols and separators elsewhere.
            amount.SetBinding(Label.TextProperty, new Binding("Amount", stringFormat: "{0:C2}"));
            amount.SetDynamicResource(Label.TextColorProperty, "PriceColor");

            var amountRow = new StackLayout { Orientation = StackOrientation.Horizontal };
            amountRow.Children.Add(amountCaption);
            amountRow.Children.Add(amount);

            var statusCaption = new Label
            {
                Text = "Status: ",
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = 15,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            statusCaption.SetDynamicResource(Label.TextColorProperty, "PageItemSectionTextColor");

            var status = new Label
            {
                FontSize = 15,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            // Status is shown as the bound value's string form, with no format applied.
            status.SetBinding(Label.TextProperty, new Binding("PaymentStatus"));
            status.SetDynamicResource(Label.TextColorProperty, "PageItemSectionTextColor");

            var statusRow = new StackLayout { Orientation = StackOrientation.Horizontal };
            statusRow.Children.Add(statusCaption);
            statusRow.Children.Add(status);

            // StartAndExpand makes the details column absorb the spare width of the body, keeping
            // the action column pinned to the right.
            var details = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(0, 7, 7, 7),
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            details.Children.Add(amountRow);
            details.Children.Add(statusRow);

            // The glyph is drawn from the icon font set on the next line; without that font family
            // the character would not show as the intended icon.
            var pdfIcon = new Label
            {
                Text = "\uEADF",
                FontSize = 23,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.End
            };
            pdfIcon.SetDynamicResource(Label.FontFamilyProperty, "Fonticomoon");
            pdfIcon.SetDynamicResource(Label.TextColorProperty, "PriceColor");
            // The tap handler receives the tapped label as its sender, and its BindingContext is
            // this row's item.
            var pdfTap = new TapGestureRecognizer();
            pdfTap.Tapped += TapGestureRecognizerPdfImage_Tapped;
            pdfIcon.GestureRecognizers.Add(pdfTap);

            var check = new Label
            {
                Text = "\uEA52",
                FontSize = 23,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.End
            };
            check.SetDynamicResource(Label.FontFamilyProperty, "Fonticomoon");
            check.SetDynamicResource(Label.TextColorProperty, "PageItemSectionTextColor");
            // Check and unCheck are bound to two separate properties, so the item has to keep
            // IsSelected and IsNotSelected opposite for exactly one of them to be visible.
            check.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSelected"));
            var checkTap = new TapGestureRecognizer();
            checkTap.Tapped += TapGestureRecognizercheck_Tapped;
            check.GestureRecognizers.Add(checkTap);

            var unCheck = new Label
            {
                Text = "\uEA53",
                FontSize = 23,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.End
            };
            unCheck.SetDynamicResource(Label.FontFamilyProperty, "Fonticomoon");
            unCheck.SetDynamicResource(Label.TextColorProperty, "PageItemSectionTextColor");
            unCheck.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsNotSelected"));
            var unCheckTap = new TapGestureRecognizer();
            unCheckTap.Tapped += TapGestureRecognizerunCheck_Tapped;
            unCheck.GestureRecognizers.Add(unCheckTap);

            // Zero padding and spacing keep the two state icons on top of the same small area, so
            // toggling visibility looks like one icon changing.
            var selection = new StackLayout
            {
                Padding = new Thickness(0),
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            // When ShowPayButton is false the whole selection pair is hidden, whatever IsSelected
            // says.
            selection.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowPayButton"));
            selection.Children.Add(check);
            selection.Children.Add(unCheck);

            // The 30 width keeps the icon column narrow; the bottom margin and padding leave space
            // beneath the icons.
            var actions = new StackLayout
            {
                Margin = new Thickness(0, 0, 0, 2),
                Orientation = StackOrientation.Vertical,
                WidthRequest = 30,
                Padding = new Thickness(5, 5, 0, 10)
            };
            actions.Children.Add(pdfIcon);
            actions.Children.Add(selection);

            // Body padding matches the header's horizontal padding closely, so body text lines up
            // under the heading.
            var body = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(12, 0, 10, 0)
            };
            body.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageItemSectionColor");
            body.Children.Add(details);
            body.Children.Add(actions);

            // Zero spacing joins header and body with no gap, and the transparent background lets
            // the frame's color show through.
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
            content.Children.Add(header);
            content.Children.Add(body);

            // Zero padding and corner radius let the content fill the frame's edges squarely.
            var frame = new Frame
            {
                CornerRadius = 0,
                Padding = new Thickness(0),
                HasShadow = false,
                Margin = new Thickness(0, 0, 0, 0),
                Content = content
            };
            // Opacity, background and both border color properties all come from resources, so the
            // page controls how the cell's frame looks without changing this code.
            frame.SetDynamicResource(VisualElement.OpacityProperty, "OpacityForFirstCell");
            frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "GridRowFirstColor");
            frame.SetDynamicResource(Frame.OutlineColorProperty, "PageItemSectionHeadingColor");
            frame.SetDynamicResource(Frame.BorderColorProperty, "PageItemSectionHeadingColor");

            // The 4 height is set directly; the rest of the separator's look comes from the style
            // resource.
            var separator = new BoxView { HeightRequest = 4 };
            separator.SetDynamicResource(VisualElement.StyleProperty, "ListItemSeprator");

            // Zero spacing puts the separator directly under the frame, so the separator alone
            // sets the gap between rows.
            var root = new StackLayout
            {
                Padding = new Thickness(0),
                Spacing = 0,
                BackgroundColor = Color.Transparent
            };
            root.Children.Add(frame);
            root.Children.Add(separator);

            // The root stack is wrapped in a ViewCell so that the cell can be used as a list item.
            var viewCell = new ViewCell { View = root };

            // A name scope scoped to this one cell lets each row register "check" and "unCheck"
            // without clashing with other rows.
            var nameScope = new NameScope();
            NameScope.SetNameScope(viewCell, nameScope);
            ((INameScope)nameScope).RegisterName("check", check);
            // StyleId is given the registered name only when it is still unset, so a value
            // assigned earlier is kept.
            if (check.StyleId == null)
            {
                check.StyleId = "check";
            }
            ((INameScope)nameScope).RegisterName("unCheck", unCheck);
            if (unCheck.StyleId == null)
            {
                unCheck.StyleId = "unCheck";
            }

            // The caller gets the finished cell; its bindings stay unresolved until a
            // BindingContext is set on it.
            return viewCell;
        }
    }
}
