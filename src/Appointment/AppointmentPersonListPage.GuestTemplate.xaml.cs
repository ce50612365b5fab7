/*
 * Builds the row template for a person list. Each cell shows a hidden id, a name and a delete icon
 * side by side, inside a frame and an outer stack. Label text and the frame color bind to
 * properties of each row's item. Colors, the icon font and the opacity are dynamic resources, so
 * theme changes reach cells that already exist. Taps on the icon go to deletePerson_Tapped.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CarouselView.FormsPlugin.Abstractions;
using Unity;
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Headers;
using Plugin.InputKit.Shared.Controls;
using BaseXamarinApp.Common;
using BaseXamarinApp.Views;

namespace BaseXamarinApp.Views.Appointment
{
    public partial class AppointmentPersonListPage : ContentPage
    {
        /// <summary>
        /// Each call builds a new control tree, so rows never share labels or tap recognizers.
        /// </summary>
        private ViewCell LoadPersonDataTemplate()
        {
            // Hidden but still bound to "id", so the item's id is kept in the row without being
            // shown.
            var idLabel = new Label
            {
                HeightRequest = 30,
                FontSize = 15,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                Padding = new Thickness(5, 4, 0, 0),
                IsVisible = false
            };
            idLabel.SetBinding(Label.TextProperty, "id");
            idLabel.SetDynamicResource(Label.TextColorProperty, "DataGroupItemAlternateTextColor");

            var nameLabel = new Label
            {
                HeightRequest = 30,
                FontSize = 15,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                Padding = new Thickness(5, 4, 0, 0)
            };
            nameLabel.SetBinding(Label.TextProperty, "guestfullName");
            nameLabel.SetDynamicResource(Label.TextColorProperty, "DataGroupItemAlternateTextColor");

            // The glyph only shows as an icon once the font family from the "Fonticomoon" resource
            // is applied.
            var deleteLabel = new Label
            {
                Text = "\uE9AC",
                TextColor = Color.FromRgb(221, 90, 67),
                FontSize = 22,
                Padding = new Thickness(0, 0, 5, 0),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            deleteLabel.SetDynamicResource(Label.FontFamilyProperty, "Fonticomoon");

            var deleteTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            // Tapped passes deleteLabel as the sender. The label inherits the cell's
            // BindingContext, which is the item of the tapped row.
            deleteTap.Tapped += deletePerson_Tapped;
            deleteLabel.GestureRecognizers.Add(deleteTap);

            var row = new StackLayout
            {
                Padding = new Thickness(6, 0, 5, 5),
                HeightRequest = 30,
                Orientation = StackOrientation.Horizontal
            };
            row.SetDynamicResource(VisualElement.BackgroundColorProperty, "GridRowAlternateColor");
            row.Children.Add(idLabel);
            row.Children.Add(nameLabel);
            row.Children.Add(deleteLabel);

            // The top padding of 1 leaves a one-unit strip of the frame's bound color showing
            // above the row's themed background.
            var frame = new Frame
            {
                HasShadow = false,
                Padding = new Thickness(0, 1, 0, 0),
                CornerRadius = 0,
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = row
            };
            // Despite the resource name, this opacity applies to every cell built here, not only
            // the first.
            frame.SetDynamicResource(VisualElement.OpacityProperty, "OpacityForFirstCell");
            frame.SetBinding(VisualElement.BackgroundColorProperty, "CellBakgroundColor");

            var container = new StackLayout
            {
                Padding = new Thickness(0),
                Spacing = 0,
                BackgroundColor = Color.Transparent
            };
            container.Children.Add(frame);

            return new ViewCell { View = container };
        }
    }
}
