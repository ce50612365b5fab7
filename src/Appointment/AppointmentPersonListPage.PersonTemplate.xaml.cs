/*
 * Builds the row template for a list of people: each row shows a bound full name on the left and
 * two 20x20 tappable icons on the right. The item's properties drive the name, its text color, the
 * background and which icons are visible, while font size and opacity follow dynamic resources.
 * Taps on either icon go to the page's checkBtnSomeoneElse_Clicked or
 * addBtnSelfSomeoneElse_Clicked handler. Views nest as label in stack, stacks in a row, row in a
 * Frame, and the Frame in a StackLayout that becomes a 50-unit ViewCell.
 */
using BaseXamarinApp.Common;
using BaseXamarinApp.Model;
using BaseXamarinApp.Repository;
using Unity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Appointment
{
    public partial class AppointmentPersonListPage : ContentPage
    {
        private DataTemplate CreatePersonItemTemplate()
        {
            // The lambda is a factory that Xamarin.Forms calls for each cell it creates, so every
            // row gets its own label, images and tap recognizers rather than shared instances.
            return new DataTemplate(() =>
            {
                // The fixed 355 width and tail truncation make a long name end in an ellipsis
                // instead of wrapping or pushing the icons off the row.
                var nameLabel = new Label
                {
                    Padding = new Thickness(0, 0, 0, 0),
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    WidthRequest = 355
                };
                // Binding paths are strings resolved against the row's item at runtime, so a path
                // that names no property leaves the default value and raises no error.
                nameLabel.SetBinding(Label.TextProperty, "FullName");
                nameLabel.SetBinding(Label.TextColorProperty, "CellItemTextColor");
                // A dynamic resource keeps the font size in step with later changes to the
                // TextSizeNormal resource while the cell exists.
                nameLabel.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormal");

                var nameLayout = new StackLayout
                {
                    Padding = new Thickness(0),
                    Spacing = 0,
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.Center,
                    BackgroundColor = Color.Transparent
                };
                nameLayout.Children.Add(nameLabel);

                var checkBtnSomeoneElse = new Image
                {
                    StyleId = "checkBtnSomeoneElse",
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Source = ImageSource.FromFile("checkIcon.png"),
                    WidthRequest = 20,
                    HeightRequest = 20,
                    BackgroundColor = Color.Transparent
                };
                // Each icon's visibility is bound on its own, so if both flags are true both icons
                // show side by side, and if both are false the icon area collapses.
                checkBtnSomeoneElse.SetBinding(VisualElement.IsVisibleProperty, "IsCheckIconVisible");
                var checkTap = new TapGestureRecognizer();
                // The handler receives the tapped Image as sender, whose inherited BindingContext
                // is the row's item.
                checkTap.Tapped += checkBtnSomeoneElse_Clicked;
                checkBtnSomeoneElse.GestureRecognizers.Add(checkTap);

                var addBtnSelfSomeoneElse = new Image
                {
                    StyleId = "addBtnSelfSomeoneElse",
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Source = ImageSource.FromFile("addIcon.png"),
                    WidthRequest = 20,
                    HeightRequest = 20,
                    BackgroundColor = Color.Transparent
                };
                addBtnSelfSomeoneElse.SetBinding(VisualElement.IsVisibleProperty, "IsAddIconVisible");
                var addTap = new TapGestureRecognizer();
                addTap.Tapped += addBtnSelfSomeoneElse_Clicked;
                addBtnSelfSomeoneElse.GestureRecognizers.Add(addTap);

                var iconLayout = new StackLayout
                {
                    Padding = new Thickness(0, 0, 10, 0),
                    Spacing = 0,
                    BackgroundColor = Color.Transparent,
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.Center
                };
                iconLayout.Children.Add(checkBtnSomeoneElse);
                iconLayout.Children.Add(addBtnSelfSomeoneElse);

                var rowLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Padding = new Thickness(10, 5, 5, 5)
                };
                rowLayout.Children.Add(nameLayout);
                rowLayout.Children.Add(iconLayout);

                var frame = new Frame
                {
                    HasShadow = false,
                    Padding = new Thickness(0),
                    CornerRadius = 0f,
                    Margin = new Thickness(0, 0, 0, 0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Content = rowLayout
                };
                // Opacity comes from a resource, not from the item, so the same value applies to
                // every row this template builds.
                frame.SetDynamicResource(VisualElement.OpacityProperty, "OpacityForFirstCell");
                // The path must match the item's property name exactly as spelled here.
                frame.SetBinding(VisualElement.BackgroundColorProperty, "CellBakgroundColor");

                var cellLayout = new StackLayout
                {
                    Padding = new Thickness(0, 0, 0, 0),
                    Spacing = 0,
                    BackgroundColor = Color.Transparent
                };
                cellLayout.Children.Add(frame);

                // Height sets the requested row height of 50 for each cell.
                return new ViewCell
                {
                    Height = 50,
                    View = cellLayout
                };
            });
        }
    }
}
