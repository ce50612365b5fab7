/*
 * Builds, in code, the view for one email notification row in a list on ReceiveNotificationPage,
 * and returns it as a ViewCell. The tree is nested: an outer StackLayout, a Frame, a horizontal
 * StackLayout, then a vertical column. The column holds a hidden log id and captioned date, type,
 * subject and status rows, plus an icon beside the status. Text and colors come from bindings on
 * the row's BindingContext. Opacity, corner radius and icon font come from dynamic resources. The
 * method shares no state between calls, so each call yields a separate cell with its own name
 * scope.
 */
namespace BaseXamarinApp.Views.Notification
{
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;

    public partial class ReceiveNotificationPage : ContentPage
    {
        private sealed partial class EmailNotificationCellTemplate
        {
            /// <summary>
            /// Returns a fully assembled cell. It creates every element first, then sets each one's
            /// properties and adds it to its parent from the inside out, and attaches the finished
            /// tree to the cell last.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var cell = new ViewCell();
                var outerLayout = new StackLayout();
                var frame = new Frame();
                var cellLayout = new StackLayout();
                var contentLayout = new StackLayout();
                var logIdLabel = new Label();
                var dateLayout = new StackLayout();
                var dateCaptionLabel = new Label();
                var dateValueLabel = new Label();
                var typeLayout = new StackLayout();
                var typeCaptionLabel = new Label();
                var typeValueLabel = new Label();
                var subjectContainer = new StackLayout();
                var subjectLayout = new StackLayout();
                var subjectCaptionLabel = new Label();
                var subjectValueLabel = new Label();
                var statusContainer = new StackLayout();
                var statusLayout = new StackLayout();
                var statusCaptionLabel = new Label();
                var statusValueLabel = new Label();
                var iconLayout = new StackLayout();
                var homeIcon = new Label();

                // Each cell gets its own NameScope, so the name "homeIcon" registered here
                // resolves to this cell's icon label only, even when many rows exist.
                var nameScope = new NameScope();
                NameScope.SetNameScope(cell, nameScope);
                ((INameScope)nameScope).RegisterName("homeIcon", homeIcon);
                // Sets StyleId to the registered name only when nothing has set it yet, so an
                // existing StyleId is kept.
                if (homeIcon.StyleId == null)
                {
                    homeIcon.StyleId = "homeIcon";
                }

                // The bottom padding of 5 against 2 on the other sides leaves the larger gap below
                // each row, between it and the next one.
                outerLayout.Padding = new Thickness(2.0, 2.0, 2.0, 5.0);
                outerLayout.Spacing = 4;
                outerLayout.BackgroundColor = Color.Transparent;

                frame.HasShadow = false;
                frame.Padding = new Thickness(5.0, 3.0, 3.0, 3.0);
                // Both OutlineColor and BorderColor bind to the same CellItemBorderColor path, so
                // either property gives the frame the item's border color.
                frame.SetBinding(Frame.OutlineColorProperty, "CellItemBorderColor");
                frame.SetBinding(Frame.BorderColorProperty, "CellItemBorderColor");
                frame.Margin = new Thickness(0.0, 0.0, 0.0, 0.0);
                // Dynamic resources are looked up by key and update the frame when the resource
                // value changes. If a key is absent, the property keeps its default.
                frame.SetDynamicResource(VisualElement.OpacityProperty, "OpacityForFirstCell");
                // The frame and the inner cellLayout bind to the same background path, so the
                // padded area inside the frame shows the same color as its border area.
                frame.SetBinding(VisualElement.BackgroundColorProperty, "CellBakgroundColor");
                frame.SetDynamicResource(Frame.CornerRadiusProperty, "ListItemFrameCornorRadious");
                frame.HorizontalOptions = LayoutOptions.FillAndExpand;
                frame.VerticalOptions = LayoutOptions.FillAndExpand;

                // Horizontal so the content column sits in a row. The column's StartAndExpand
                // keeps it at the left.
                cellLayout.Orientation = StackOrientation.Horizontal;
                cellLayout.SetBinding(VisualElement.BackgroundColorProperty, "CellBakgroundColor");
                cellLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
                cellLayout.VerticalOptions = LayoutOptions.FillAndExpand;
                cellLayout.Padding = new Thickness(5.0, 3.0, 3.0, 5.0);

                contentLayout.Orientation = StackOrientation.Vertical;
                // A requested width of 350 for the column of captions and values. The stack layout
                // treats it as a request, not a fixed size.
                contentLayout.WidthRequest = 350;
                contentLayout.HorizontalOptions = LayoutOptions.StartAndExpand;
                contentLayout.VerticalOptions = LayoutOptions.CenterAndExpand;
                contentLayout.Padding = new Thickness(0.0);
                contentLayout.Spacing = 5;

                // The log id is bound but kept hidden. Because IsVisible is false, it takes no
                // space in the column, and the date block becomes the first visible entry.
                logIdLabel.SetBinding(Label.TextProperty, "LogId");
                logIdLabel.SetBinding(Label.TextColorProperty, "CellItemTextColor");
                logIdLabel.FontAttributes = FontAttributes.Bold;
                logIdLabel.FontSize = 18;
                logIdLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                logIdLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
                logIdLabel.IsVisible = false;
                contentLayout.Children.Add(logIdLabel);

                dateLayout.Orientation = StackOrientation.Vertical;
                dateLayout.Padding = new Thickness(0.0);
                dateLayout.Spacing = 0;
                dateLayout.HorizontalOptions = LayoutOptions.StartAndExpand;
                dateLayout.VerticalOptions = LayoutOptions.FillAndExpand;

                // Each field follows the same pattern: a bold 18-point fixed caption over a
                // 16-point bound value, stacked vertically with zero spacing, and both tinted by
                // CellItemTextColor.
                dateCaptionLabel.Text = "Date and Time: ";
                dateCaptionLabel.SetBinding(Label.TextColorProperty, "CellItemTextColor");
                dateCaptionLabel.FontAttributes = FontAttributes.Bold;
                dateCaptionLabel.FontSize = 18;
                dateCaptionLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                dateCaptionLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
                dateLayout.Children.Add(dateCaptionLabel);

                // Binds to SendDate and shows whatever text the binding produces from the item's
                // value.
                dateValueLabel.SetBinding(Label.TextProperty, "SendDate");
                dateValueLabel.SetBinding(Label.TextColorProperty, "CellItemTextColor");
                dateValueLabel.FontSize = 16;
                dateValueLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                dateValueLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
                dateLayout.Children.Add(dateValueLabel);
                contentLayout.Children.Add(dateLayout);

                typeLayout.Orientation = StackOrientation.Vertical;
                typeLayout.Padding = new Thickness(0.0);
                typeLayout.Spacing = 0;
                typeLayout.HorizontalOptions = LayoutOptions.StartAndExpand;
                typeLayout.VerticalOptions = LayoutOptions.FillAndExpand;

                typeCaptionLabel.Text = "Type: ";
                typeCaptionLabel.SetBinding(Label.TextColorProperty, "CellItemTextColor");
                typeCaptionLabel.FontAttributes = FontAttributes.Bold;
                typeCaptionLabel.FontSize = 18;
                // Unlike the other captions, the type caption uses StartAndExpand vertically
                // rather than CenterAndExpand.
                typeCaptionLabel.VerticalOptions = LayoutOptions.StartAndExpand;
                typeCaptionLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
                // Asks that the type caption be at least 100 units wide when the stack has to
                // shrink it.
                typeCaptionLabel.MinimumWidthRequest = 100;
                typeLayout.Children.Add(typeCaptionLabel);

                // Binds the Type property of the row's item.
                typeValueLabel.SetBinding(Label.TextProperty, "Type");
                typeValueLabel.SetBinding(Label.TextColorProperty, "CellItemTextColor");
                typeValueLabel.FontSize = 16;
                typeValueLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                typeValueLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
                typeLayout.Children.Add(typeValueLabel);
                contentLayout.Children.Add(typeLayout);

                subjectContainer.Orientation = StackOrientation.Horizontal;
                // The right margin of -30 lets this horizontal container reach 30 units past the
                // column's right edge, giving its content more width than the 350 request. The
                // status container does the same.
                subjectContainer.Margin = new Thickness(0.0, 0.0, -30.0, 0.0);

                subjectLayout.Orientation = StackOrientation.Vertical;
                subjectLayout.Padding = new Thickness(0.0);
                subjectLayout.Spacing = 0;
                subjectLayout.HorizontalOptions = LayoutOptions.StartAndExpand;
                subjectLayout.VerticalOptions = LayoutOptions.FillAndExpand;

                subjectCaptionLabel.Text = "Subject: ";
                subjectCaptionLabel.SetBinding(Label.TextColorProperty, "CellItemTextColor");
                subjectCaptionLabel.FontSize = 18;
                subjectCaptionLabel.FontAttributes = FontAttributes.Bold;
                subjectCaptionLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                subjectCaptionLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
                subjectLayout.Children.Add(subjectCaptionLabel);

                // The subject value is bound to Subject, and it is the only child besides its
                // caption inside the subject container.
                subjectValueLabel.SetBinding(Label.TextProperty, "Subject");
                subjectValueLabel.SetBinding(Label.TextColorProperty, "CellItemTextColor");
                subjectValueLabel.FontSize = 16;
                subjectValueLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                subjectValueLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
                subjectLayout.Children.Add(subjectValueLabel);
                subjectContainer.Children.Add(subjectLayout);
                contentLayout.Children.Add(subjectContainer);

                // The status row is horizontal so the icon layout can sit to the right of the
                // status caption and value. It uses the same -30 right margin as the subject row.
                statusContainer.Orientation = StackOrientation.Horizontal;
                statusContainer.Margin = new Thickness(0.0, 0.0, -30.0, 0.0);

                statusLayout.Orientation = StackOrientation.Vertical;
                statusLayout.Padding = new Thickness(0.0);
                statusLayout.Spacing = 0;
                statusLayout.HorizontalOptions = LayoutOptions.StartAndExpand;
                statusLayout.VerticalOptions = LayoutOptions.FillAndExpand;

                statusCaptionLabel.Text = "Status: ";
                statusCaptionLabel.SetBinding(Label.TextColorProperty, "CellItemTextColor");
                statusCaptionLabel.FontSize = 18;
                statusCaptionLabel.FontAttributes = FontAttributes.Bold;
                statusCaptionLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                statusCaptionLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
                statusLayout.Children.Add(statusCaptionLabel);

                // Binds the Status property of the row's item.
                statusValueLabel.SetBinding(Label.TextProperty, "Status");
                statusValueLabel.SetBinding(Label.TextColorProperty, "CellItemTextColor");
                statusValueLabel.FontSize = 16;
                statusValueLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                statusValueLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
                statusLayout.Children.Add(statusValueLabel);
                statusContainer.Children.Add(statusLayout);

                // EndAndExpand on both axes pushes the icon toward the right and bottom of the
                // status row, away from the status text.
                iconLayout.Orientation = StackOrientation.Horizontal;
                iconLayout.HorizontalOptions = LayoutOptions.EndAndExpand;
                iconLayout.VerticalOptions = LayoutOptions.EndAndExpand;
                iconLayout.Padding = new Thickness(0.0, 0.0, 0.0, 0.0);

                homeIcon.HorizontalOptions = LayoutOptions.EndAndExpand;
                homeIcon.VerticalOptions = LayoutOptions.StartAndExpand;
                homeIcon.Padding = new Thickness(0.0, 0.0, 0.0, 0.0);
                // The glyph is a private-use character, so it renders as an icon only with the
                // font set below.
                homeIcon.Text = "\uE91E";
                // A fixed, fully opaque color with no binding, so the icon keeps the same tint on
                // every row whatever the item's text color.
                homeIcon.TextColor = new Color(0.23137255012989044, 0.5921568870544434, 0.8235294222831726, 1.0);
                homeIcon.FontSize = 30;
                // The icon font comes from the "Fonticomoon" dynamic resource. If that resource is
                // absent, the default font is used and the glyph may not render as an icon.
                homeIcon.SetDynamicResource(Label.FontFamilyProperty, "Fonticomoon");
                iconLayout.Children.Add(homeIcon);
                statusContainer.Children.Add(iconLayout);
                contentLayout.Children.Add(statusContainer);

                // Assembly from the inside out: the column goes into the horizontal layout, that
                // into the frame, and the frame into the outer stack.
                cellLayout.Children.Add(contentLayout);
                frame.Content = cellLayout;
                outerLayout.Children.Add(frame);
                // The cell's only view is the outer stack, whose padding spaces the rows apart.
                cell.View = outerLayout;
                return cell;
            }
        }
    }
}
