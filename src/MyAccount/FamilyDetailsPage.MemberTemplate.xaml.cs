/*
 * Builds the visual cell for one family member in code: a tappable heading with the member's full
 * name, above a body that puts four caption-and-value rows beside a column of two tappable glyph
 * labels. CreateFamilyMemberCell assembles the tree and calls CreateDetailRow once for each detail
 * field. The heading and rows bind to properties of whatever object becomes the cell's binding
 * context. Colours, sizes, font family, opacity and separator style come from dynamic resource
 * keys, so they follow the resource dictionaries at run time. Taps go to the page's own handlers,
 * which every cell built here shares.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace BaseXamarinApp.Views.MyAccount
{
    public partial class FamilyDetailsPage : ContentPage
    {
        /// <summary>
        /// Returns a new ViewCell on each call, nested as root (frame, then separator), frame
        /// holding content (name heading, then body), and body holding details beside actions.
        /// Nothing is cached, so every call yields its own controls and gesture recognizers.
        /// </summary>
        private ViewCell CreateFamilyMemberCell()
        {
            var nameLabel = new Label
            {
                Padding = new Thickness(5),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            // The path is resolved against the inherited binding context; if the bound object has
            // no FullName property, the label stays empty instead of failing.
            nameLabel.SetBinding(Label.TextProperty, "FullName");
            nameLabel.SetDynamicResource(Label.TextColorProperty, "PageItemSectionHeadingTextColor");
            nameLabel.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormalSmall");

            var nameHeader = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(5, 2, 0, 2),
                Spacing = 0,
                HeightRequest = 30,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
            // The tap recognizer sits on the heading layout, not the label, so taps on the padding
            // around the name also reach the handler.
            nameHeader.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageItemSectionHeadingColor");
            var nameTap = new TapGestureRecognizer();
            nameTap.Tapped += TapGestureRecognizerName_Tapped;
            nameHeader.GestureRecognizers.Add(nameTap);
            nameHeader.Children.Add(nameLabel);

            var details = new StackLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 320,
                Padding = new Thickness(5)
            };
            // The order of these calls is the display order from top to bottom; each pair is a
            // caption and the property path its value binds to.
            details.Children.Add(CreateDetailRow("Relation:  ", "Relation"));
            details.Children.Add(CreateDetailRow("Email:  ", "Email"));
            details.Children.Add(CreateDetailRow("Home:  ", "HomePhone"));
            details.Children.Add(CreateDetailRow("Mobile:  ", "MobilePhone"));

            // The text is a single glyph code point meant to be drawn with the font from the
            // Fonticomoon key set below. StyleId matches the name registered in the cell's name
            // scope.
            var editMember = new Label
            {
                StyleId = "editMember",
                Text = "\uE908",
                FontSize = 22,
                Padding = new Thickness(0, 10, 12, 0),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            editMember.SetDynamicResource(Label.TextColorProperty, "PageItemSectionTextColor");
            editMember.SetDynamicResource(Label.FontFamilyProperty, "Fonticomoon");
            var editTap = new TapGestureRecognizer();
            editTap.Tapped += TapGestureRecognizerEdit_Tapped;
            editMember.GestureRecognizers.Add(editTap);

            // This colour is fixed in code rather than taken from a resource, so resource changes
            // leave it as it is. EndAndExpand vertically pushes this label to the bottom of the
            // actions column, while editMember sits at the top.
            var removeMember = new Label
            {
                StyleId = "removeMember",
                Text = "\uE9AC",
                TextColor = Color.FromHex("#DD5A43"),
                FontSize = 22,
                Padding = new Thickness(0, 0, 11, 10),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            removeMember.SetDynamicResource(Label.FontFamilyProperty, "Fonticomoon");
            var removeTap = new TapGestureRecognizer();
            removeTap.Tapped += RemoveItem_Clicked;
            removeMember.GestureRecognizers.Add(removeTap);

            // Together with the 320-wide details column, this requests 320 + 40 = 360 units for
            // the two columns, before the body's padding and spacing.
            var actions = new StackLayout
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                WidthRequest = 40,
                Padding = new Thickness(0)
            };
            actions.Children.Add(editMember);
            actions.Children.Add(removeMember);

            var body = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(5, 1, 0, 3)
            };
            body.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageItemSectionColor");
            body.Children.Add(details);
            body.Children.Add(actions);

            var content = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 0, 0, 0),
                Spacing = 0
            };
            content.Children.Add(nameHeader);
            content.Children.Add(body);

            var frame = new Frame
            {
                CornerRadius = 0,
                Padding = new Thickness(0),
                HasShadow = false,
                Margin = new Thickness(0, 0, 0, 0),
                Content = content
            };
            // All cells built here share the OpacityForFirstCell key, so changing that resource
            // changes the opacity of each of them that resolves it from the same dictionary.
            frame.SetDynamicResource(VisualElement.OpacityProperty, "OpacityForFirstCell");
            frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageItemSectionHeadingColor");
            frame.SetDynamicResource(Frame.OutlineColorProperty, "PageItemSectionHeadingColor");
            frame.SetDynamicResource(Frame.BorderColorProperty, "PageItemSectionHeadingColor");

            // A box 4 units high below the frame separates consecutive cells. Its look comes only
            // from the ListItemSeprator style key.
            var separator = new BoxView { HeightRequest = 4 };
            separator.SetDynamicResource(VisualElement.StyleProperty, "ListItemSeprator");

            var root = new StackLayout
            {
                Padding = new Thickness(0),
                Spacing = 0,
                BackgroundColor = Color.Transparent
            };
            root.Children.Add(frame);
            root.Children.Add(separator);

            var cell = new ViewCell { View = root };
            // Each cell gets a fresh scope, so every cell can register the same two names without
            // clashing; registering a duplicate name in one scope throws.
            INameScope nameScope = new NameScope();
            NameScope.SetNameScope(cell, nameScope);
            nameScope.RegisterName("editMember", editMember);
            nameScope.RegisterName("removeMember", removeMember);
            return cell;
        }

        /// <summary>
        /// Builds one horizontal line: a bold caption followed by a value bound to bindingPath. The
        /// caption is used verbatim, and with Spacing 0 the trailing spaces in the callers'
        /// captions are what keep caption and value apart, e.g. "Email:  " leaves two spaces before
        /// the address.
        /// </summary>
        private static StackLayout CreateDetailRow(string caption, string bindingPath)
        {
            var captionLabel = new Label
            {
                Text = caption,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            captionLabel.SetDynamicResource(Label.TextColorProperty, "PageItemSectionTextColor");
            captionLabel.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormal");

            var valueLabel = new Label
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            // For example, "HomePhone" reads that property of the bound member; a null value shows
            // as empty text.
            valueLabel.SetBinding(Label.TextProperty, bindingPath);
            valueLabel.SetDynamicResource(Label.TextColorProperty, "PageItemSectionTextColor");
            valueLabel.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormal");

            // StartAndExpand keeps the row's labels at the left instead of stretching across the
            // 320-wide details column.
            var row = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0),
                Spacing = 0,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            row.Children.Add(captionLabel);
            row.Children.Add(valueLabel);
            return row;
        }
    }
}
