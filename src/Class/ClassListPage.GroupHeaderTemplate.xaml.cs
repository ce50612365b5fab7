/*
 * Builds the group header template for the class list, where each header row is a framed
 * horizontal strip showing the group's bound name-and-count text beside an icon glyph, followed by
 * a separator line. Every time the list needs a header, the template's factory builds a fresh
 * cell. Each cell gets its own name scope holding the icon label under "down". Tapping anywhere on
 * the strip raises TapGestureRecognizer_Tapped_GroupHeader. Colors, fonts, opacity and corner
 * radius come from dynamic resources, so the headers follow resource dictionary changes at
 * runtime.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace BaseXamarinApp.Views.Class
{
    public partial class ClassListPage : ContentPage
    {
        /// <summary>
        /// The returned template runs its lambda once per header the list creates, so no views are
        /// shared between groups.
        /// </summary>
        DataTemplate CreateGroupHeaderTemplate()
        {
            return new DataTemplate(() =>
            {
                var groupCell = new ViewCell
                {
                    Height = Device.RuntimePlatform == Device.iOS ? 50 : 0
                };
                // A separate scope per cell lets every header register the same name "down";
                // registering a duplicate name in one shared scope would throw.
                var nameScope = new NameScope();
                NameScope.SetNameScope(groupCell, nameScope);

                var groupName = new Label
                {
                    Padding = new Thickness(6, 5, 5, 5),
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    WidthRequest = 350
                };
                // The path is resolved against each header's binding context, which is the group
                // object supplied by the list.
                groupName.SetBinding(Label.TextProperty, "GroupNameCount");
                groupName.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormal");
                groupName.SetDynamicResource(Label.TextColorProperty, "DataGroupTextColor");

                var down = new Label
                {
                    StyleId = "down",
                    Padding = new Thickness(5, 5, 10, 5),
                    WidthRequest = 40,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Text = "\uE90C",
                    FontSize = 28
                };
                // The glyph in Text only renders correctly with this icon font, which is resolved
                // from resources.
                down.SetDynamicResource(Label.FontFamilyProperty, "Fonticomoon");
                down.SetDynamicResource(Label.TextColorProperty, "DataGroupTextColor");
                down.SetDynamicResource(VisualElement.StyleProperty, "FaIcons");
                ((INameScope)nameScope).RegisterName("down", down);

                var headerTap = new TapGestureRecognizer();
                // Each cell gets its own recognizer, but all of them share one page handler.
                headerTap.Tapped += TapGestureRecognizer_Tapped_GroupHeader;

                var headerLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(5),
                    Children = { groupName, down }
                };
                // The recognizer sits on the layout rather than a label, so taps on either child
                // or the padding count.
                headerLayout.GestureRecognizers.Add(headerTap);

                var headerFrame = new Frame
                {
                    HasShadow = false,
                    Padding = new Thickness(0.5),
                    Margin = new Thickness(0, 0, 0, 0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Content = headerLayout
                };
                headerFrame.SetDynamicResource(VisualElement.OpacityProperty, "OpacityForFirstCell");
                headerFrame.SetDynamicResource(Frame.OutlineColorProperty, "DataGroupBorderColor");
                // Both border color properties read the same key, so they stay in sync.
                headerFrame.SetDynamicResource(Frame.BorderColorProperty, "DataGroupBorderColor");
                headerFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "DataGroupingColor");
                headerFrame.SetDynamicResource(Frame.CornerRadiusProperty, "ListItemFrameCornorRadious");

                var separator = new BoxView();
                separator.SetDynamicResource(VisualElement.StyleProperty, "ListGroupSeprator");

                var groupLayout = new StackLayout
                {
                    Padding = new Thickness(0),
                    Spacing = 0,
                    BackgroundColor = Color.Transparent,
                    Children = { headerFrame, separator }
                };
                // A headless layout gets no native view of its own, which flattens the visual tree
                // for every header row.
                CompressedLayout.SetIsHeadless(groupLayout, true);

                groupCell.View = groupLayout;
                return groupCell;
            });
        }
    }
}
