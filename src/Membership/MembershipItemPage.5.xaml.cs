using BaseXamarinApp.Helpers;
using BaseXamarinApp.Helpers.IoC;
using BaseXamarinApp.Library.ViewModel.Dynamic;
using BaseXamarinApp.ViewModels;
using BaseXamarinApp.Views.Masters;
using BaseXamarinApp.Views.Tasks;
using Unity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Membership
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MembershipItemPage : ContentPage
    {
    }
}
