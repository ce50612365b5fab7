using Plugin.Fingerprint;
using BaseXamarinApp.Helpers;
using BaseXamarinApp.Helpers.DependencyInterfaces;
using BaseXamarinApp.Localization;
using BaseXamarinApp.Model.Enums;
using BaseXamarinApp.ViewModels.Editing;
using BaseXamarinApp.ViewModels.Filter;
using BaseXamarinApp.Model;
using BaseXamarinApp.Model.Dto.ApiResult;
using BaseXamarinApp.Models;
using BaseXamarinApp.TypedRequest;
using BaseXamarinApp.ViewModels;
using Rg.Plugins.Popup.Extensions;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BaseXamarinApp.Models.Menu;
using BaseXamarinApp.Views.AboutAndLogin;
using Newtonsoft.Json;
using BaseXamarinApp.TypedRequest.Requests;
using BaseXamarinApp.Business.Handlers;
using BaseXamarinApp.Business;
using BaseXamarinApp.Views;
using BaseXamarinApp.Views.Editing;
using Xamarin.Essentials;
using BaseXamarinApp.Business.DomainModel;
using Unity;
using Command = Xamarin.Forms.Command;
using BaseXamarinApp.Helpers.Authentication;
using BaseXamarinApp.Mapper;

namespace BaseXamarinApp.Views.Notification
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReceiveNotificationPage : ContentPage
    {

    }
}
