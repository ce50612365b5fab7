/*
 * Builds, in code, the cell used as a list group header: a bordered horizontal row holding a label
 * for the group name and an icon label, with a separator line below it. Colours, font, corner
 * radius, opacity and styles come from dynamic resources, so the header follows later changes to
 * those resource keys. Tapping the row raises TapGestureRecognizer_Tapped_GroupHeader. Each call
 * returns a new cell.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace BaseXamarinApp.Views.Membership
{
    public partial class MembershipListPage : ContentPage
    {
        private ViewCell LoadGroupHeaderTemplate()
        {
            var cell = new ViewCell();
            // Each cell gets its own name scope, so registering "down" in every header cell never
            // clashes with another header's name.
            var nameScope = new NameScope();
            NameScope.SetNameScope(cell, nameScope);

            cell.Height = Device.RuntimePlatform == Device.iOS ? 50d : 0d;

            var container = new StackLayout
            {
                Padding = new Thickness(0),
                Spacing = 0,
                BackgroundColor = Color.Transparent
            };
            // A headless layout can be left out of the native view tree and does not draw its own
            // background, which fits the transparent setting.
            CompressedLayout.SetIsHeadless(container, true);

            var frame = new Frame();
            frame.SetDynamicResource(VisualElement.OpacityProperty, "OpacityForFirstCell");
            frame.HasShadow = false;
            frame.Padding = new Thickness(0.5);
            // Both border properties take the same resource key, so they always agree.
            frame.SetDynamicResource(Frame.OutlineColorProperty, "DataGroupBorderColor");
            frame.SetDynamicResource(Frame.BorderColorProperty, "DataGroupBorderColor");
            frame.Margin = new Thickness(0, 0, 0, 0);
            frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "DataGroupingColor");
            frame.SetDynamicResource(Frame.CornerRadiusProperty, "ListItemFrameCornorRadious");
            frame.HorizontalOptions = LayoutOptions.FillAndExpand;
            frame.VerticalOptions = LayoutOptions.FillAndExpand;

            var headerLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(5)
            };
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += TapGestureRecognizer_Tapped_GroupHeader;
            headerLayout.GestureRecognizers.Add(tapGestureRecognizer);

            var groupNameLabel = new Label
            {
                Padding = new Thickness(6, 5, 5, 5),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // The path is resolved against the cell's BindingContext.
            groupNameLabel.SetBinding(Label.TextProperty, "GroupNameCount");
            groupNameLabel.LineBreakMode = LineBreakMode.TailTruncation;
            // The fixed width and tail truncation cut a long name with an ellipsis instead of
            // letting it crowd the icon label.
            groupNameLabel.WidthRequest = 350;
            groupNameLabel.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormal");
            groupNameLabel.SetDynamicResource(Label.TextColorProperty, "DataGroupTextColor");
            headerLayout.Children.Add(groupNameLabel);

            var downLabel = new Label();
            ((INameScope)nameScope).RegisterName("down", downLabel);
            // The label is new, so StyleId is still null here and always ends up matching the
            // registered name.
            if (downLabel.StyleId == null)
            {
                downLabel.StyleId = "down";
            }
            downLabel.Padding = new Thickness(5, 5, 10, 5);
            downLabel.WidthRequest = 40;
            downLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
            downLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
            // The character is a glyph drawn with the font set from the "Fonticomoon" resource.
            downLabel.Text = "\ue90c";
            downLabel.FontSize = 28;
            downLabel.SetDynamicResource(Label.FontFamilyProperty, "Fonticomoon");
            downLabel.SetDynamicResource(Label.TextColorProperty, "DataGroupTextColor");
            // Values set directly on the label take precedence over the same properties in the
            // "FaIcons" style.
            downLabel.SetDynamicResource(VisualElement.StyleProperty, "FaIcons");
            headerLayout.Children.Add(downLabel);

            frame.Content = headerLayout;
            container.Children.Add(frame);

            var separator = new BoxView();
            separator.SetDynamicResource(VisualElement.StyleProperty, "ListItemSeprator");
            container.Children.Add(separator);

            cell.View = container;
            return cell;
        }
    }
}
