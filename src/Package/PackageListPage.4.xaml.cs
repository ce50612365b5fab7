using BaseXamarinApp.Helpers;
using BaseXamarinApp.Helpers.Constant;
using BaseXamarinApp.Helpers.Settings;
using BaseXamarinApp.Model;
using BaseXamarinApp.Model.Dto;
using BaseXamarinApp.Model.Dto.Request;
using BaseXamarinApp.Services;
using BaseXamarinApp.ViewModels;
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
