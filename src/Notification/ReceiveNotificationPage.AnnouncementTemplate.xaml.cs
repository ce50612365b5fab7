using Xamarin.Forms;

namespace BaseXamarinApp.Views.Notification
{
    public partial class ReceiveNotificationPage : ContentPage
    {
        /// <summary>
        /// The row of the announcements list: its date and whether it is unread. A tap on the row
        /// goes to the page's TapGestureRecognizer_Tapped, which opens the row's
        /// NotificationListModel.
        /// </summary>
        private sealed class MyNotificationTemplateLoader
        {
            internal ReceiveNotificationPage root;

            internal object LoadDataTemplate()
            {
                var rowLayout = new StackLayout { Padding = new Thickness(10, 5, 10, 5) };
                var rowTap = new TapGestureRecognizer();
                rowTap.Tapped += root.TapGestureRecognizer_Tapped;
                rowLayout.GestureRecognizers.Add(rowTap);

                var dateLabel = new Label();
                dateLabel.SetBinding(Label.TextProperty, "MessageDateTime");
                rowLayout.Children.Add(dateLabel);

                var newLabel = new Label { Text = "New", FontAttributes = FontAttributes.Bold };
                newLabel.SetBinding(VisualElement.IsVisibleProperty, "IsNew");
                rowLayout.Children.Add(newLabel);

                return new ViewCell { View = rowLayout };
            }
        }
    }
}
