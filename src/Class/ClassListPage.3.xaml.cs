using BaseXamarinApp.Business.Library;
using BaseXamarinApp.Model;
using BaseXamarinApp.Repository.Repository;
using BaseXamarinApp.ViewModels.Class;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Class
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClassListPage : ContentPage
    {
    }
}
