/*
 * Builds the appointment list's group header row in code. It is a view cell holding a bordered
 * frame, which contains a bound title label and an icon-font glyph label, and a separator follows
 * the frame. Tapping the row area goes to HeaderTapped. Colors, fonts, sizes and styles are
 * dynamic resources, so they follow resource changes at runtime.
 */
namespace BaseXamarinApp.Views.Appointment
{
    using Unity;
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;
    using Xamarin.Forms.Xaml;
    public partial class AppointmentListPage : ContentPage
    {
        /// <summary>
        /// The DataTemplate factory runs for each header cell the list creates. Every header
        /// therefore gets its own views, tap recognizer and name scope.
        /// </summary>
        object LoadGroupHeaderTemplate()
        {
            return
                new DataTemplate(
                    () =>
                    {
                        // The string values are converted to double: 0 on Android and 50 on iOS.
                        var root = new ViewCell { Height = new OnPlatform<double> { Platforms = { new On { Platform = new[] { "Android" }, Value = "0" }, new On { Platform = new[] { "iOS" }, Value = "50", }, } } };
                        var nameScope = new NameScope();
                        // Each cell gets its own name scope, so registering the name "down" in
                        // every created header does not clash across cells.
                        NameScope.SetNameScope(root, nameScope);
                        // An alpha of 0 makes this background fully transparent, whatever the RGB
                        // values are.
                        var firstCellLayout = new StackLayout { Padding = new Thickness(0, 0, 0, 0), Spacing = 0, BackgroundColor = new Color(1f, 1f, 1f, 0f) };
                        CompressedLayout.SetIsHeadless(firstCellLayout, true);
                        var frame = new Frame { HasShadow = false, Padding = new Thickness(0.5, 0.5, 0.5, 0.5) };
                        frame.SetDynamicResource(OpacityProperty, "OpacityForFirstCell");
                        frame.SetDynamicResource(Frame.OutlineColorProperty, "DataGroupBorderColor");
                        // Outline and border color read the same resource key, so the frame edge
                        // gets that color through either property.
                        frame.SetDynamicResource(Frame.BorderColorProperty, "DataGroupBorderColor");
                        frame.Margin = 0;
                        frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "DataGroupingColor");
                        frame.SetDynamicResource(Frame.CornerRadiusProperty, "ListItemFrameCornorRadious");
                        frame.HorizontalOptions = LayoutOptions.FillAndExpand;
                        frame.VerticalOptions = LayoutOptions.FillAndExpand;
                        StackLayout nameLayout = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Padding = new Thickness(5) };
                        var rootLayoutTapGestureRecognizer = new TapGestureRecognizer();
                        // The recognizer sits on the inner horizontal layout, so taps on the title
                        // or the glyph reach HeaderTapped.
                        rootLayoutTapGestureRecognizer.Tapped += HeaderTapped;
                        nameLayout.GestureRecognizers.Add(rootLayoutTapGestureRecognizer);
                        var col1 = new Label { Padding = new Thickness(6, 5, 5, 5), HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, LineBreakMode = LineBreakMode.TailTruncation, WidthRequest = 350 };
                        // TitleWithItemCount is resolved against the group object bound to this
                        // header.
                        col1.SetBinding(Label.TextProperty, new Binding("TitleWithItemCount"));
                        col1.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormal");
                        col1.SetDynamicResource(Label.TextColorProperty, "DataGroupTextColor");
                        nameLayout.Children.Add(col1);
                        // The fixed 40-unit width and end alignment keep the glyph at the right
                        // edge. It is also registered as "down" in the cell's name scope.
                        var down = new Label { StyleId = "down", Padding = new Thickness(5, 5, 10, 5), WidthRequest = 40, HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, Text = "\uE90C", FontSize = 28 };
                        ((INameScope)nameScope).RegisterName("down", down);
                        down.SetDynamicResource(VisualElement.StyleProperty, "FaIcons");
                        down.SetDynamicResource(Label.FontFamilyProperty, "Fonticomoon");
                        down.SetDynamicResource(Label.TextColorProperty, "DataGroupTextColor");
                        nameLayout.Children.Add(down);
                        frame.Content = nameLayout;
                        firstCellLayout.Children.Add(frame);
                        var separator = new BoxView() { HorizontalOptions = LayoutOptions.FillAndExpand };
                        // The separator's look comes only from the style resource.
                        separator.SetDynamicResource(VisualElement.StyleProperty, "ListGroupSeprator");
                        firstCellLayout.Children.Add(separator);
                        root.View = firstCellLayout;
                        return root;
                    });
        }
    }
}
