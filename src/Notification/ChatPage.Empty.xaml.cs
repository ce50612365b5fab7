using Xamarin.Forms;

namespace BaseXamarinApp.Views.Notification
{
    public partial class ChatPage : ContentPage
    {
    }
}
