using BaseXamarinApp.Controls;
using BaseXamarinApp.Models.Response;
using BaseXamarinApp.Utility;
using BaseXamarinApp.ViewModels.Class;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static BaseXamarinApp.Rest.ApiCallHelper;


namespace BaseXamarinApp.Views.Class
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClassListPage : ContentPage
    {
    }
}
