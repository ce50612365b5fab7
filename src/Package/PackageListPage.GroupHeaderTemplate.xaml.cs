/*
 * Builds the data template for each group header in the package list: a bordered, tappable row
 * that shows the group's name-and-count text beside an icon glyph, with a separator below it. The
 * list calls the template's factory once for each header cell, so every header gets its own labels
 * and tap recognizer, and each recognizer sends its taps to
 * TapGestureRecognizer_Tapped_GroupHeader. Colours, fonts, opacity, border and corner radius come
 * from dynamic resources, so changing the app's resource dictionary restyles headers that already
 * exist without rebuilding them.
 */
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using BaseXamarinApp.Views;
using BaseXamarinApp.Common;
using Unity;
using Plugin.LatestVersion;


namespace BaseXamarinApp.Views.Package
{
    public partial class PackageListPage : ContentPage
    {
        DataTemplate LoadGroupHeaderTemplate()
        {
            // The lambda is a factory that returns a new ViewCell on each call, so no view
            // instance is shared between header cells.
            return new DataTemplate(() =>
            {
                var groupHeaderTap = new TapGestureRecognizer();
                // The recognizer is attached to the inner horizontal stack, so a tap anywhere in
                // the row, padding included, raises the handler.
                groupHeaderTap.Tapped += TapGestureRecognizer_Tapped_GroupHeader;

                var groupNameLabel = new Label
                {
                    Padding = new Thickness(6, 5, 5, 5),
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    WidthRequest = 350
                };
                // The binding has no explicit source, so it resolves GroupNameCount against the
                // group object that the list sets as the header's binding context.
                groupNameLabel.SetBinding(Label.TextProperty, new Binding("GroupNameCount"));
                groupNameLabel.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormal");
                groupNameLabel.SetDynamicResource(Label.TextColorProperty, "DataGroupTextColor");

                // StyleId "down" tags this label so it can be found by that identifier; its text
                // is a glyph drawn with the icon font set below.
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
                // FontSize and Text are set directly on the label, and directly set values take
                // precedence over any setters in the FaIcons style.
                downLabel.SetDynamicResource(VisualElement.StyleProperty, "FaIcons");

                var groupFrame = new Frame
                {
                    HasShadow = false,
                    Padding = new Thickness(0.5),
                    Margin = new Thickness(0, 0, 0, 0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Content = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        GestureRecognizers =
                        {
                            groupHeaderTap
                        },
                        Padding = new Thickness(5, 5, 5, 5),
                        Children =
                        {
                            groupNameLabel,
                            downLabel
                        }
                    }
                };
                // OutlineColor and BorderColor both take the same resource, so the border colour
                // stays the same whichever of the two properties is read.
                groupFrame.SetDynamicResource(VisualElement.OpacityProperty, "OpacityForFirstCell");
                groupFrame.SetDynamicResource(Frame.OutlineColorProperty, "DataGroupBorderColor");
                groupFrame.SetDynamicResource(Frame.BorderColorProperty, "DataGroupBorderColor");
                groupFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "DataGroupingColor");
                groupFrame.SetDynamicResource(Frame.CornerRadiusProperty, "ListItemFrameCornorRadious");

                var separator = new BoxView();
                separator.SetDynamicResource(VisualElement.StyleProperty, "ListItemSeprator");

                // The cell stacks the frame and separator with zero spacing, so the separator sits
                // flush under the frame; its height is set per platform, 0 on Android and 50 on
                // iOS.
                var grid = new ViewCell()
                {
                    View = new StackLayout
                    {
                        Spacing = 0,
                        Padding = new Thickness(0),
                        BackgroundColor = Color.Transparent,
                        Children =
                        {
                            groupFrame,
                            separator
                        }
                    },
                    Height = new OnPlatform<double>
                    {
                        Platforms =
                        {
                            new On { Platform = new List<string> { "Android" }, Value = "0" },
                            new On { Platform = new List<string> { "iOS" }, Value = "50" },
                        }
                    }
                };
                // Marks the outer stack as headless, which lets the platform lay out its children
                // without creating a native view for the stack itself.
                CompressedLayout.SetIsHeadless(grid.View, true);

                return grid;
            });
        }
    }
}
