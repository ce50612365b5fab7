/*
 * Builds, in code, the view tree for one dashboard list cell and wraps it in a ViewCell.
 * LoadDataTemplate stacks a horizontal row holding a left and a right box, then a middle box, then
 * a styled separator. Each box is assembled by the Create helpers, which return fresh controls on
 * every call. Almost all text, colours, sizes and visibility come from bindings to the cell's
 * binding context, so the item's IsLeftBox, IsRightBox and IsMiddleBox values decide which boxes
 * appear. Icon fonts and theme colours come from dynamic resources, which follow later changes to
 * the resource dictionary.
 */
using System;
using Xamarin.Forms;

namespace BaseXamarinApp.Views.Dashboard {
    public partial class DashboardNewPage : ContentPage {
        /// <summary>
        /// Resource key used with SetDynamicResource for the font family of every icon label; the
        /// glyph strings in this file depend on whatever font the resource under this key supplies.
        /// </summary>
        private const string IconFontKey = "Fonticomoon";

        /// <summary>
        /// Builds a new ViewCell on each call, so no control, binding or gesture recognizer is
        /// shared between cells. Children stack vertically in the order they are added: the
        /// left/right row, then the middle box, then the separator, so reordering the Add calls
        /// changes the visual order.
        /// </summary>
        private object LoadDataTemplate() {
            var cellLayout = new StackLayout {
                Padding = new Thickness(0),
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0),
                BackgroundColor = Color.Transparent
            };
            // Marks the outer layout headless, so Xamarin.Forms layout compression creates no
            // native view for it and places its children straight into the parent; its own visual
            // properties, such as background, then have no visible effect.
            CompressedLayout.SetIsHeadless(cellLayout, true);

            var boxesRow = new StackLayout {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Color.Transparent
            };
            // The left box's visibility binds to IsLeftBox and the right box's to IsRightBox, so
            // an item with only one of them true shows a single box in this row, and with both
            // false the row shows nothing.
            boxesRow.Children.Add(CreateLeftBox());
            boxesRow.Children.Add(CreateRightBox());
            cellLayout.Children.Add(boxesRow);

            // The middle box binds its visibility to IsMiddleBox and reuses the left box's
            // unprefixed property names for icon, title and description, giving a single wide
            // layout for the same data.
            cellLayout.Children.Add(CreateMiddleBox());

            var separator = new BoxView();
            separator.SetDynamicResource(VisualElement.StyleProperty, "ListItemSeprator");
            cellLayout.Children.Add(separator);

            return new ViewCell { View = cellLayout };
        }

        /// <summary>
        /// Left tile, 180 by 140 requested, with a header (icon frame plus arrow) above title,
        /// description and icon row, all bound to the unprefixed properties such as Icon, Title and
        /// Description.
        /// </summary>
        private StackLayout CreateLeftBox() {
            var box = new StackLayout {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(10),
                HeightRequest = 140,
                WidthRequest = 180,
                Spacing = 0
            };
            // A tap anywhere on the box raises TapGestureRecognizerFirstBox_Tapped; the middle box
            // attaches the same handler, so a change to it affects both boxes.
            BindBox(box, "IsLeftBox", TapGestureRecognizerFirstBox_Tapped);

            var header = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Color.Transparent
            };
            // Passing true makes the round frame clip its content to its bounds.
            header.Children.Add(CreateIconFrame("Icon", "IconSize", true));
            header.Children.Add(CreateArrowLabel(LayoutOptions.End, LayoutOptions.Start));
            box.Children.Add(header);

            var details = new StackLayout {
                Spacing = 0,
                HeightRequest = 5,
                Padding = new Thickness(0, 4, 0, 0)
            };
            details.Children.Add(CreateTitleLabel("Title", LayoutOptions.Center, TextAlignment.Center));
            details.Children.Add(CreateDescriptionLabel("Description", "DashboardDescriptionCellTextColor", "DescTextFontSize", "IsDescription", LayoutOptions.Center, TextAlignment.Center));
            details.Children.Add(CreateSocialMediaRow("IsSocialMedia", new Thickness(0, 10, 0, 0)));
            box.Children.Add(details);

            return box;
        }

        /// <summary>
        /// Mirrors CreateLeftBox but binds the Item2-prefixed properties, so one item carries data
        /// for two tiles. Differences: DashboardRightCellTextColor for the description,
        /// TapGestureRecognizerSecondBox_Tapped for taps, an unclipped icon frame and no height
        /// request on the details stack.
        /// </summary>
        private StackLayout CreateRightBox() {
            var box = new StackLayout {
                HeightRequest = 140,
                WidthRequest = 180,
                Padding = new Thickness(10),
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            BindBox(box, "IsRightBox", TapGestureRecognizerSecondBox_Tapped);

            var header = new StackLayout { Orientation = StackOrientation.Horizontal };
            header.Children.Add(CreateIconFrame("Item2Icon", "Item2IconSize", false));
            header.Children.Add(CreateArrowLabel(LayoutOptions.End, LayoutOptions.StartAndExpand));
            box.Children.Add(header);

            var details = new StackLayout {
                Spacing = 0,
                Padding = new Thickness(0, 4, 0, 0)
            };
            details.Children.Add(CreateTitleLabel("Item2Title", LayoutOptions.Center, TextAlignment.Center));
            details.Children.Add(CreateDescriptionLabel("Item2Description", "DashboardRightCellTextColor", "Item2DescTextFontSize", "Item2IsDescription", LayoutOptions.Center, TextAlignment.Center));
            details.Children.Add(CreateSocialMediaRow("Item2IsSocialMedia", new Thickness(0, 10, 0, 0)));
            box.Children.Add(details);

            return box;
        }

        /// <summary>
        /// Three horizontal columns: icon, details and arrow. Unlike the tiles it inserts the tag
        /// row between description and icon row, and aligns title and description to the start
        /// instead of the centre.
        /// </summary>
        private StackLayout CreateMiddleBox() {
            var box = new StackLayout {
                Padding = new Thickness(10),
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 65
            };
            BindBox(box, "IsMiddleBox", TapGestureRecognizerFirstBox_Tapped);

            var iconColumn = new StackLayout {
                MinimumWidthRequest = 75,
                Padding = new Thickness(0, 0, 5, 0)
            };
            iconColumn.Children.Add(CreateIconFrame("Icon", "IconSize", true));
            box.Children.Add(iconColumn);

            // The negative top and bottom margins let the details column extend 3 units into the
            // box's padding on each side; the minimum widths here and on the description (250 and
            // 245) bound how far layout may shrink them.
            var details = new StackLayout {
                Spacing = 0,
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(5, 0, 0, 0),
                Margin = new Thickness(0, -3, 0, -3),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                MinimumWidthRequest = 250
            };
            details.Children.Add(CreateTitleLabel("Title", LayoutOptions.Start, TextAlignment.Start));
            var description = CreateDescriptionLabel("Description", "DashboardDescriptionCellTextColor", "DescTextFontSize", "IsDescription", LayoutOptions.Start, TextAlignment.Start);
            description.MinimumWidthRequest = 245;
            details.Children.Add(description);
            details.Children.Add(CreateTagRow());
            details.Children.Add(CreateSocialMediaRow("IsSocialMedia", new Thickness(0, 10, 0, 5)));
            box.Children.Add(details);

            var arrowColumn = new StackLayout {
                MinimumWidthRequest = 20,
                Padding = new Thickness(0)
            };
            arrowColumn.Children.Add(CreateArrowLabel(LayoutOptions.EndAndExpand, LayoutOptions.StartAndExpand));
            box.Children.Add(arrowColumn);

            return box;
        }

        /// <summary>
        /// Applies the bindings every box shares: opacity from DashboardCellOpacity, background
        /// from DashboardCellBakgroundColor and visibility from the given path. Each box gets its
        /// own TapGestureRecognizer, and the handler is subscribed before the recognizer is
        /// attached.
        /// </summary>
        private void BindBox(StackLayout box, string isVisiblePath, EventHandler tapped) {
            box.SetBinding(VisualElement.OpacityProperty, "DashboardCellOpacity");
            box.SetBinding(VisualElement.BackgroundColorProperty, "DashboardCellBakgroundColor");
            box.SetBinding(VisualElement.IsVisibleProperty, isVisiblePath);

            var tap = new TapGestureRecognizer();
            tap.Tapped += tapped;
            box.GestureRecognizers.Add(tap);
        }

        /// <summary>
        /// Round icon badge: a 50 by 50 frame with CornerRadius 25, half its size, so it draws as a
        /// circle. The colours are swapped relative to the box: the frame fills with
        /// DashboardCellTextColor and the glyph uses DashboardCellBakgroundColor, so the icon shows
        /// in the box's background colour on a disc of the text colour.
        /// </summary>
        private Frame CreateIconFrame(string iconPath, string iconSizePath, bool clipToBounds) {
            var iconLabel = new Label {
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            iconLabel.SetBinding(Label.TextProperty, iconPath);
            iconLabel.SetDynamicResource(Label.FontFamilyProperty, IconFontKey);
            iconLabel.SetBinding(Label.TextColorProperty, "DashboardCellBakgroundColor");
            // Font size comes from the item (IconSize or Item2IconSize), so the two tiles of one
            // cell can size their icons independently.
            iconLabel.SetBinding(Label.FontSizeProperty, iconSizePath);

            var frame = new Frame {
                CornerRadius = 25,
                HeightRequest = 50,
                WidthRequest = 50,
                HasShadow = false,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Padding = new Thickness(0),
                Content = iconLabel
            };
            frame.SetBinding(VisualElement.BackgroundColorProperty, "DashboardCellTextColor");
            if (clipToBounds) {
                frame.IsClippedToBounds = true;
            }
            return frame;
        }

        /// <summary>
        /// Fixed glyph at size 18 in the icon font, coloured by DashboardCellTextColor; callers
        /// choose only its placement within the parent.
        /// </summary>
        private Label CreateArrowLabel(LayoutOptions horizontalOptions, LayoutOptions verticalOptions) {
            var label = new Label {
                Text = "\uE937",
                FontSize = 18,
                HorizontalTextAlignment = TextAlignment.End,
                HorizontalOptions = horizontalOptions,
                VerticalOptions = verticalOptions,
                VerticalTextAlignment = TextAlignment.Start
            };
            label.SetDynamicResource(Label.FontFamilyProperty, IconFontKey);
            label.SetBinding(Label.TextColorProperty, "DashboardCellTextColor");
            return label;
        }

        /// <summary>
        /// Bold 15-point title bound to the given path; the alignment parameters let the tiles
        /// centre it while the middle box aligns it to the start.
        /// </summary>
        private Label CreateTitleLabel(string textPath, LayoutOptions verticalOptions, TextAlignment verticalTextAlignment) {
            var label = new Label {
                FontAttributes = FontAttributes.Bold,
                FontSize = 15,
                HorizontalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = verticalOptions,
                VerticalTextAlignment = verticalTextAlignment
            };
            label.SetBinding(Label.TextProperty, textPath);
            label.SetBinding(Label.TextColorProperty, "DashboardCellTextColor");
            return label;
        }

        /// <summary>
        /// Description capped at two lines with the tail truncated; text, colour, font size and
        /// visibility all use caller-supplied binding paths, so each box selects its own
        /// properties. Returning the label before it is added lets the middle box set
        /// MinimumWidthRequest on it.
        /// </summary>
        private Label CreateDescriptionLabel(string textPath, string textColorPath, string fontSizePath, string isVisiblePath, LayoutOptions verticalOptions, TextAlignment verticalTextAlignment) {
            var label = new Label {
                HorizontalTextAlignment = TextAlignment.Start,
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 2,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = verticalOptions,
                VerticalTextAlignment = verticalTextAlignment
            };
            label.SetBinding(Label.TextProperty, textPath);
            label.SetBinding(Label.TextColorProperty, textColorPath);
            label.SetBinding(Label.FontSizeProperty, fontSizePath);
            label.SetBinding(VisualElement.IsVisibleProperty, isVisiblePath);
            return label;
        }

        /// <summary>
        /// Tag badge shown only when IsTag is true; both the label and the row bind IsTag, so a
        /// false value hides the whole row, padding included. Its colours come from theme
        /// resources, not from the item.
        /// </summary>
        private StackLayout CreateTagRow() {
            var tagLabel = new Label {
                Padding = new Thickness(5, 3, 5, 3),
                FontSize = 10,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            tagLabel.SetBinding(Label.TextProperty, "Tag");
            tagLabel.SetBinding(VisualElement.IsVisibleProperty, "IsTag");
            tagLabel.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageThemePrimaryButonColor");
            tagLabel.SetDynamicResource(Label.TextColorProperty, "PageThemePrimaryButonTextColor");

            // The frame gives the label corners of radius 4; its own background is transparent so
            // that the label's theme colour is what shows.
            var tagFrame = new Frame {
                HasShadow = false,
                Padding = new Thickness(0),
                CornerRadius = 4,
                BackgroundColor = Color.Transparent,
                Content = tagLabel
            };
            var tagTap = new TapGestureRecognizer();
            // Tapping the tag frame raises TapGestureRecognizerList_Tapped, a handler separate
            // from the one on the enclosing middle box.
            tagTap.Tapped += TapGestureRecognizerList_Tapped;
            tagFrame.GestureRecognizers.Add(tagTap);

            var row = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 5, 0, 5),
                BackgroundColor = Color.Transparent
            };
            row.SetBinding(VisualElement.IsVisibleProperty, "IsTag");
            row.Children.Add(tagFrame);
            row.Children.Add(new Label { Text = "" });
            return row;
        }

        /// <summary>
        /// Row of three fixed glyphs in fixed RGB colours, visible according to the given path; the
        /// padding parameter lets the middle box add 5 units at the bottom, which the tiles do not.
        /// </summary>
        private StackLayout CreateSocialMediaRow(string isVisiblePath, Thickness padding) {
            var row = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                Padding = padding
            };
            row.SetBinding(VisualElement.IsVisibleProperty, isVisiblePath);
            row.Children.Add(CreateSocialMediaLabel("\uE907", Color.FromRgb(0, 172, 238)));
            row.Children.Add(CreateSocialMediaLabel("\uE906", Color.FromRgb(234, 76, 137)));
            row.Children.Add(CreateSocialMediaLabel("\uE905", Color.FromRgb(59, 89, 153)));
            return row;
        }

        /// <summary>
        /// Each glyph is 40 units with 10 units of right padding as spacing between neighbours; its
        /// colour is set directly, not bound, so item and theme colours do not affect it.
        /// </summary>
        private Label CreateSocialMediaLabel(string icon, Color color) {
            var label = new Label {
                Text = icon,
                Padding = new Thickness(0, 0, 10, 0),
                FontSize = 40,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                TextColor = color
            };
            label.SetDynamicResource(Label.FontFamilyProperty, IconFontKey);
            return label;
        }
    }
}
