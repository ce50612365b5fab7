/*
 * Shows a chat image in a popup page, which is dismissed with animation when its close button is
 * clicked.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.PopUp
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ChatImagePopup : PopupPage
	{

		public ChatImagePopup(string imageSource)
		{
			InitializeComponent();
			// Must come after InitializeComponent, which creates dispChatImage from the XAML.
			this.dispChatImage.Source = imageSource;
		}

		private async void ClosesButton_Clicked(object sender, System.EventArgs e)
		{
			await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
		}
	}
}
