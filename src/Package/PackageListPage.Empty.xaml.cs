using BaseXamarinApp.Model;
using Newtonsoft.Json;
using Plugin.InputKit.Shared.Controls;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Package
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PackageListPage : ContentPage
	{
	}
}
