/*
 * Builds a list group header cell in code: a ViewCell whose root stack holds a bordered frame
 * around a horizontal row (group name label plus icon label), followed by a separator. Colors,
 * fonts, corner radius and styles come from dynamic resources, so they follow later changes to
 * those resource keys. Tapping anywhere in the row raises TapGestureRecognizer_Tapped_GroupHeader,
 * and the icon label is registered under "down" in a name scope on the cell so it can be looked up
 * by name.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace BaseXamarinApp.Views.Product
{
    public partial class ProductListPage : ContentPage
    {
        private ViewCell CreateGroupHeaderCell()
        {
            var cell = new ViewCell
            {
                Height = Device.RuntimePlatform == Device.iOS ? 50d : 0d
            };

            var rootLayout = new StackLayout
            {
                Padding = new Thickness(0),
                Spacing = 0,
                BackgroundColor = Color.Transparent
            };
            // Headless compression drops this stack's own native view, so it only positions the
            // frame and separator.
            CompressedLayout.SetIsHeadless(rootLayout, true);

            var groupFrame = new Frame
            {
                HasShadow = false,
                Padding = new Thickness(0.5),
                Margin = new Thickness(0, 0, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            groupFrame.SetDynamicResource(VisualElement.OpacityProperty, "OpacityForFirstCell");
            // OutlineColor and BorderColor read the same key, so whichever property the renderer
            // uses gets the same border color.
            groupFrame.SetDynamicResource(Frame.OutlineColorProperty, "DataGroupBorderColor");
            groupFrame.SetDynamicResource(Frame.BorderColorProperty, "DataGroupBorderColor");
            groupFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "DataGroupingColor");
            groupFrame.SetDynamicResource(Frame.CornerRadiusProperty, "ListItemFrameCornorRadious");

            var headerLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(5)
            };
            var headerTap = new TapGestureRecognizer();
            // The recognizer sits on the whole row, so taps on the name label or the icon both
            // reach the handler.
            headerTap.Tapped += TapGestureRecognizer_Tapped_GroupHeader;
            headerLayout.GestureRecognizers.Add(headerTap);

            var groupNameLabel = new Label
            {
                Padding = new Thickness(6, 5, 5, 5),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                LineBreakMode = LineBreakMode.TailTruncation,
                WidthRequest = 350
            };
            // Resolved against the cell's BindingContext, which is the group item the list assigns
            // to this header.
            groupNameLabel.SetBinding(Label.TextProperty, "GroupNameCount");
            groupNameLabel.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormal");
            groupNameLabel.SetDynamicResource(Label.TextColorProperty, "DataGroupTextColor");
            headerLayout.Children.Add(groupNameLabel);

            var downLabel = new Label
            {
                StyleId = "down",
                Padding = new Thickness(5, 5, 10, 5),
                WidthRequest = 40,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Text = "\uE90C",
                FontSize = 28
            };
            downLabel.SetDynamicResource(Label.FontFamilyProperty, "Fonticomoon");
            downLabel.SetDynamicResource(Label.TextColorProperty, "DataGroupTextColor");
            downLabel.SetDynamicResource(VisualElement.StyleProperty, "FaIcons");
            headerLayout.Children.Add(downLabel);

            var nameScope = new NameScope();
            // Attaching the scope to the cell makes FindByName("down") on the cell return this
            // icon label.
            NameScope.SetNameScope(cell, nameScope);
            ((INameScope)nameScope).RegisterName("down", downLabel);

            groupFrame.Content = headerLayout;
            rootLayout.Children.Add(groupFrame);

            var separator = new BoxView();
            separator.SetDynamicResource(VisualElement.StyleProperty, "ListItemSeprator");
            // Adding the separator after the frame places it directly below the header in the
            // vertical root stack.
            rootLayout.Children.Add(separator);

            cell.View = rootLayout;
            return cell;
        }
    }
}
