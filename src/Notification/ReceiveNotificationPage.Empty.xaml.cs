using Plugin.Fingerprint;
using BaseXamarinApp.Model;
using Rg.Plugins.Popup.Extensions;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using BaseXamarinApp.Business;
using BaseXamarinApp.Views;
using Xamarin.Essentials;
using Unity;
using Command = Xamarin.Forms.Command;

namespace BaseXamarinApp.Views.Notification
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReceiveNotificationPage : ContentPage
    {

    }
}
