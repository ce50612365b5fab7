/*
 * Builds the chat list's message row in code. LoadItemTemplate lays out two halves bound to
 * IsSender and IsReceiver, and both use CreateMessageFrame, which differs only in its flag paths
 * and colour, so both bubbles share one layout. Every element is bound by property name to the
 * row's item, so renaming those properties breaks the bindings without an error.
 */
using ImageCircle.Forms.Plugin.Abstractions;
using Xamarin.Forms;

namespace BaseXamarinApp.Views.Notification
{
    public partial class ChatPage : ContentPage
    {
        /// <summary>
        /// Builds one message row: the staff member's messages (IsSender) on the left beside their
        /// picture, the customer's (IsReceiver) on the right.
        /// </summary>
        private object LoadItemTemplate()
        {
            var rowLayout = new StackLayout { Padding = new Thickness(5) };

            var senderLayout = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.StartAndExpand };
            // Both halves are always in the row and their flags decide which shows, so a row with
            // both flags set shows both and one with neither shows nothing.
            senderLayout.SetBinding(VisualElement.IsVisibleProperty, "IsSender");
            // Only the sender half has a picture, clipped to a circle.
            var senderImage = new CircleImage { HeightRequest = 40, WidthRequest = 40, VerticalOptions = LayoutOptions.End };
            senderImage.SetBinding(Image.SourceProperty, "SenderImageSource");
            senderLayout.Children.Add(senderImage);
            senderLayout.Children.Add(CreateMessageFrame("HasSenderImage", "HasSenderMessage", Color.LightGray));
            rowLayout.Children.Add(senderLayout);

            var receiverLayout = new StackLayout { HorizontalOptions = LayoutOptions.EndAndExpand };
            receiverLayout.SetBinding(VisualElement.IsVisibleProperty, "IsReceiver");
            // The receiver's frame is the sender's bound to the receiver's flags, in light blue
            // instead of light grey.
            receiverLayout.Children.Add(CreateMessageFrame("HasReceiverImage", "HasReceiverMessage", Color.LightBlue));
            rowLayout.Children.Add(receiverLayout);

            return new ViewCell { View = rowLayout };
        }

        /// <summary>
        /// The attached image, the message and its time; a tap on the image opens it through
        /// TapGestureRecognizerImage_Tapped, which reads the row's ChatDataModel.
        /// </summary>
        private Frame CreateMessageFrame(string hasImagePath, string hasMessagePath, Color backgroundColor)
        {
            var messageLayout = new StackLayout { Spacing = 2 };

            var imageLayout = new StackLayout();
            imageLayout.SetBinding(VisualElement.IsVisibleProperty, hasImagePath);
            var imageTap = new TapGestureRecognizer();
            // Each frame gets its own recognizer, but both halves use the same handler.
            imageTap.Tapped += TapGestureRecognizerImage_Tapped;
            imageLayout.GestureRecognizers.Add(imageTap);
            var messageImage = new Image { HeightRequest = 200, Aspect = Aspect.AspectFit };
            messageImage.SetBinding(Image.SourceProperty, "ImageMessageSource");
            imageLayout.Children.Add(messageImage);
            messageLayout.Children.Add(imageLayout);

            // Message is rendered as HTML, so its markup shows as formatting rather than as text.
            var messageLabel = new Label { TextType = TextType.Html, TextColor = Color.Black, FontSize = 14 };
            messageLabel.SetBinding(Label.TextProperty, "Message");
            messageLabel.SetBinding(VisualElement.IsVisibleProperty, hasMessagePath);
            messageLayout.Children.Add(messageLabel);

            // The time has no visibility binding, so it shows even when the message text is
            // hidden.
            var timeLabel = new Label { TextColor = Color.Gray, FontSize = 10, HorizontalOptions = LayoutOptions.End };
            timeLabel.SetBinding(Label.TextProperty, "MessageTime");
            messageLayout.Children.Add(timeLabel);

            return new Frame { Padding = new Thickness(5), HasShadow = false, CornerRadius = 5, BackgroundColor = backgroundColor, Content = messageLayout };
        }
    }
}
