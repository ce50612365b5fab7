/*
 * Builds, in code, the list cell that shows one pending agreement. LoadAgreementCell stacks
 * captioned rows for member, agreement, date of birth, status and signature date, then a "Sign
 * Agreement" frame and a "Signed" frame, and ends with a separator. Every value, both text colours
 * and both frames' visibility come from bindings, so each row is filled from the cell's
 * BindingContext item through the property names given as paths. CreateSection, CreateCaptionLabel
 * and CreateValueLabel are the shared helpers that build each caption-over-value row. Taps on the
 * two frames go to the page's TapGestureRecognizerSign_Tapped and
 * TapGestureRecognizerSigned_Tapped handlers.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.MyAccount
{
    public partial class PendingFormsAgreements : ContentPage
    {
        /// <summary>
        /// Green fill and border for the "Signed" frame and its labels. It is static, so every cell
        /// uses the same colour.
        /// </summary>
        private static readonly Color SignedColor = Color.FromHex("#52B556");

        private string SignEventTitle { get; set; }
        private string ViewFormEventTitle { get; set; }

        #region - Item template -
        /// <summary>
        /// Each call creates new layouts, labels and gesture recognizers, so no view or recognizer
        /// is shared between the cells it builds.
        /// </summary>
        private ViewCell LoadAgreementCell()
        {
            var content = new StackLayout
            {
                Padding = new Thickness(4, 0, 0, 0),
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // The background is bound per item, so each row can take a different colour from its
            // data item.
            content.SetBinding(VisualElement.BackgroundColorProperty, "CellBakgroundColor");

            content.Children.Add(CreateSection(CreateCaptionLabel("Member", true), CreateValueLabel("MemberName")));
            content.Children.Add(CreateSection(CreateCaptionLabel("Agreement", true), CreateValueLabel("FormName")));
            content.Children.Add(CreateSection(CreateCaptionLabel("DOB", true), CreateValueLabel("Dob")));
            // The Status caption is the only caption that is not bold.
            content.Children.Add(CreateSection(CreateCaptionLabel("Status", false), CreateValueLabel("Status")));

            // The font glyph sits beside the signature date with a 90-unit right margin, which
            // keeps it 90 units away from whatever follows in the row.
            var signatureIcon = new Label
            {
                Text = "",
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 90, 0)
            };
            signatureIcon.SetDynamicResource(VisualElement.StyleProperty, "ThemeFrameLabel");
            // FontSize is a local value, so it takes precedence over any size set by the dynamic
            // ThemeFrameLabel style.
            signatureIcon.FontSize = 13;
            signatureIcon.SetDynamicResource(Label.FontFamilyProperty, "Fonticomoon");

            var signatureRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0
            };
            // The date label comes first so that the glyph is placed to its right in the
            // horizontal row.
            signatureRow.Children.Add(CreateValueLabel("DateofSignature"));
            signatureRow.Children.Add(signatureIcon);

            content.Children.Add(CreateSection(CreateCaptionLabel("Date of Signature", true), signatureRow));

            // The two button frames are stacked vertically here, and the negative left margin
            // pulls the stack 1 unit outward.
            var buttons = new StackLayout
            {
                Padding = new Thickness(3, 5, 0, 6),
                Margin = new Thickness(-1, 0, 0, 0),
                Spacing = 0,
                Orientation = StackOrientation.Vertical
            };

            // Sign button
            var signFrame = new Frame();
            signFrame.SetDynamicResource(VisualElement.StyleProperty, "ThemeButtonFrameStyle");
            // Visibility is bound to a boolean on the item. This frame and the "Signed" frame each
            // have their own flag, so if both flags are true, both frames show.
            signFrame.SetBinding(VisualElement.IsVisibleProperty, "ShowSignButton");
            signFrame.Padding = new Thickness(5, 4, 5, 4);
            signFrame.HeightRequest = 30;
            signFrame.HorizontalOptions = LayoutOptions.StartAndExpand;
            signFrame.VerticalOptions = LayoutOptions.Center;
            signFrame.CornerRadius = 7;
            var signTap = new TapGestureRecognizer();
            // The recognizer belongs only to this frame, so a tap anywhere on it, text or glyph,
            // raises the sign handler.
            signTap.Tapped += TapGestureRecognizerSign_Tapped;
            signFrame.GestureRecognizers.Add(signTap);

            var signLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0)
            };
            var signText = new Label { Text = "Sign Agreement" };
            signText.SetDynamicResource(VisualElement.StyleProperty, "ThemeFrameLabel");
            signText.FontSize = 14;
            signText.FontAttributes = FontAttributes.Bold;
            signText.VerticalOptions = LayoutOptions.CenterAndExpand;
            signText.VerticalTextAlignment = TextAlignment.Center;
            signLayout.Children.Add(signText);

            var signIcon = new Label
            {
                Text = "\uE926",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            signIcon.SetDynamicResource(VisualElement.StyleProperty, "ThemeFrameLabel");
            signIcon.FontSize = 15;
            signIcon.SetDynamicResource(Label.FontFamilyProperty, "Fonticomoon");
            signLayout.Children.Add(signIcon);

            signFrame.Content = signLayout;
            buttons.Children.Add(signFrame);

            // Signed button
            var signedFrame = new Frame();
            signedFrame.SetBinding(VisualElement.IsVisibleProperty, "ShowSignedButton");
            signedFrame.SetDynamicResource(VisualElement.StyleProperty, "ThemeButtonFrameStyle");
            // These colours are local values, so they override the colours from
            // ThemeButtonFrameStyle and make the frame green.
            signedFrame.BorderColor = SignedColor;
            signedFrame.BackgroundColor = SignedColor;
            signedFrame.Padding = new Thickness(5, 4, 5, 4);
            signedFrame.HeightRequest = 30;
            signedFrame.HorizontalOptions = LayoutOptions.StartAndExpand;
            signedFrame.VerticalOptions = LayoutOptions.Center;
            signedFrame.CornerRadius = 7;
            var signedTap = new TapGestureRecognizer();
            signedTap.Tapped += TapGestureRecognizerSigned_Tapped;
            signedFrame.GestureRecognizers.Add(signedTap);

            var signedLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0)
            };
            var signedText = new Label { Text = "Signed" };
            signedText.SetDynamicResource(VisualElement.StyleProperty, "ThemeFrameLabel");
            // The same green is set on the label so that any background from the ThemeFrameLabel
            // style does not show over the green frame.
            signedText.BackgroundColor = SignedColor;
            signedText.FontSize = 14;
            signedText.FontAttributes = FontAttributes.Bold;
            signedText.VerticalOptions = LayoutOptions.CenterAndExpand;
            signedText.VerticalTextAlignment = TextAlignment.Center;
            signedLayout.Children.Add(signedText);

            var signedIcon = new Label
            {
                Text = "\uE926",
                HorizontalOptions = LayoutOptions.Center,
                BackgroundColor = SignedColor,
                VerticalOptions = LayoutOptions.Center
            };
            signedIcon.SetDynamicResource(VisualElement.StyleProperty, "ThemeFrameLabel");
            signedIcon.FontSize = 15;
            signedIcon.SetDynamicResource(Label.FontFamilyProperty, "Fonticomoon");
            signedLayout.Children.Add(signedIcon);

            signedFrame.Content = signedLayout;
            buttons.Children.Add(signedFrame);

            content.Children.Add(buttons);

            // The separator goes in a root stack outside content, so it does not take the bound
            // per-item background colour.
            var separator = new BoxView { HeightRequest = 4 };
            separator.SetDynamicResource(VisualElement.StyleProperty, "ListItemSeprator");

            var root = new StackLayout();
            root.Children.Add(content);
            root.Children.Add(separator);

            return new ViewCell { View = root };
        }

        /// <summary>
        /// Returns a vertical stack with the caption above the value, 5 units of padding on each
        /// side and no spacing between them.
        /// </summary>
        private static StackLayout CreateSection(View caption, View value)
        {
            var section = new StackLayout
            {
                Padding = new Thickness(5),
                Spacing = 0
            };
            section.Children.Add(caption);
            section.Children.Add(value);
            return section;
        }

        /// <summary>
        /// The caption text is fixed and not bound. Only the text colour is bound, to the item's
        /// CellItemTextColor.
        /// </summary>
        private static Label CreateCaptionLabel(string text, bool isBold)
        {
            var label = new Label
            {
                Text = text,
                FontSize = 13,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            // If isBold is false, the label keeps its default font attributes.
            if (isBold)
                label.FontAttributes = FontAttributes.Bold;
            label.SetBinding(Label.TextColorProperty, "CellItemTextColor");
            return label;
        }

        /// <summary>
        /// The path argument is a binding path on the item, for example "MemberName". The label's
        /// text follows that property, and its colour follows CellItemTextColor, the same as the
        /// captions.
        /// </summary>
        private static Label CreateValueLabel(string path)
        {
            var label = new Label
            {
                FontSize = 13,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            label.SetBinding(Label.TextProperty, path);
            label.SetBinding(Label.TextColorProperty, "CellItemTextColor");
            return label;
        }
        #endregion - Item template -
    }
}
