/*
 * Builds the cell used for group headers in a list shown by ChatPage. A label whose text is bound
 * to the group's Key sits in a tinted stack inside a rounded Frame. That frame is centred in a
 * padded stack, which fills the single star-sized cell of a transparent Grid. The Grid is wrapped
 * in a ViewCell.
 */
using Rg.Plugins.Popup.Extensions;
using Unity;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Notification
{
    public partial class ChatPage : ContentPage
    {
        /// <summary>
        /// Each read of this property creates a new DataTemplate, and the template calls
        /// CreateGroupHeaderCell once per realized header, so no views are shared between headers.
        /// </summary>
        private DataTemplate GroupHeaderTemplate => new DataTemplate(CreateGroupHeaderCell);

        private ViewCell CreateGroupHeaderCell()
        {
            var headerLabel = new Label
            {
                Padding = new Thickness(5, 0, 5, 0),
                TextColor = Color.Black,
                MaxLines = 20,
                MinimumWidthRequest = 50,
                FontSize = 14,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start
            };
            // The path is resolved against each header's binding context, so the group object
            // needs a Key property or the label shows nothing.
            headerLabel.SetBinding(Label.TextProperty, "Key");

            var headerContent = new StackLayout
            {
                Spacing = 2,
                Padding = new Thickness(10, 0, 10, 0),
                MinimumWidthRequest = 50,
                BackgroundColor = Color.FromHex("#D8E0E2")
            };
            headerContent.Children.Add(headerLabel);

            var headerFrame = new Frame
            {
                Padding = new Thickness(5),
                IsClippedToBounds = true,
                HasShadow = false,
                IsVisible = true,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.FromHex("#D8E0E2"),
                CornerRadius = 15f,
                Content = headerContent
            };

            var outerStack = new StackLayout
            {
                Padding = new Thickness(5),
                BackgroundColor = Color.Transparent
            };
            // Column 0 is the only column defined on the grid below.
            Grid.SetColumn(outerStack, 0);
            outerStack.Children.Add(headerFrame);

            var grid = new Grid
            {
                Margin = new Thickness(0),
                Padding = new Thickness(5),
                RowSpacing = 0,
                BackgroundColor = Color.Transparent
            };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.Children.Add(outerStack);

            return new ViewCell { View = grid };
        }
    }
}
