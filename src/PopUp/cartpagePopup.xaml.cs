/*
 * Shows a popup with a web view and a message label; the constructor picks the page to load and
 * sets the message, and the web view's navigation events show a progress indicator while a page
 * loads.
 */
using Rg.Plugins.Popup.Pages;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace BaseXamarinApp.Views.PopUp
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class cartpagePopup : PopupPage
    {
        public cartpagePopup(string webViewUrl, string policyMessage = null)
        {
            InitializeComponent();
            // A null address falls back to a fixed landing page, and both branches set the same
            // message and hide the cancel indicator.
            if (webViewUrl != null)
            {
                wevUrl.Source = webViewUrl;
                lblmessage.Text = policyMessage;
                cancelindiacator.IsRunning = false;
                cancelindiacator.IsVisible = false;
            }
            else
            {
                wevUrl.Source = "https://www.shop.example/landingpage/index";
                lblmessage.Text = policyMessage;
                cancelindiacator.IsRunning = false;
                cancelindiacator.IsVisible = false;
            }


        }

        private async void ClosesButton_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }
        private void OnNavigating(object sender, WebNavigatingEventArgs e)
        {
            progress.IsVisible = true;
        }
        private void OnNavigated(object sender, WebNavigatedEventArgs e)
        {
            // Hidden when navigation finishes, undoing what OnNavigating showed when it started.
            progress.IsVisible = false;
            cancelindiacator.IsRunning = false;
            cancelindiacator.IsVisible = false;
        }
    }
}
