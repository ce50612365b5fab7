using BaseXamarinApp.Model;
using BaseXamarinApp.Resources.Strings;
using BaseXamarinApp.ViewModel.Membership;
using BaseXamarinApp.Views.Attendance;
using BaseXamarinApp.Views.Cart;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Membership
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MembershipItemPage : ContentPage
    {

    }
}
