/*
 * Shows a web page in a WebView, using the string form of the constructor's argument as the
 * address, and shows a progress bar and activity indicator while it loads. The address is stored
 * at construction and loaded only when the page appears. The navigation events then show and hide
 * the loading visuals. The back and forward buttons move through the WebView's history.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BaseXamarinApp.Views;

namespace BaseXamarinApp.Views.MyAccount
{
    public class contact
    {
        public string MemberName { get; set; }
        public string FormName { get; set; }
        public string Dob { get; set; }
        public string Status { get; internal set; }
        public string Appointment { get; set; }
        public string DateofSignature { get; set; }
    }
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FormsNotesWebviewPage : ContentPage
    {
        public string _form;
        public FormsNotesWebviewPage(object form)
        {
                       
            // form must not be null, since ToString is called on it directly.
            _form = form.ToString();
            InitializeComponent();         
        }       
       protected override async void OnAppearing()
        {
            base.OnAppearing();
            // The source is set only after this 900 ms animation to 90% finishes, so loading
            // starts roughly a second after the page appears.
            await progress.ProgressTo(0.90, 900, Easing.SpringIn);
            progress.IsVisible = true;
            formsindiacator.IsVisible = true;
            formsindiacator.IsRunning = true;
            wevUrl.Source = _form.ToString();
        }
        void OnNavigating(object sender, WebNavigatingEventArgs e)
        {
            progress.IsVisible = true;
        }

        void OnNavigated(object sender, WebNavigatedEventArgs e)
        {
            progress.IsVisible = false;
            formsindiacator.IsRunning = false;
            formsindiacator.IsVisible = false;
        }
        async void OnBackButtonClicked(object sender, EventArgs e)
        {

            if (this.wevUrl.CanGoBack)
            {
               this.wevUrl.GoBack();
            }          
            else
            {
                // Once the WebView has no earlier page, back leaves this page instead.
                await this.Navigation.PopAsync();
            }
        }
        void OnForwardButtonClicked(object sender, EventArgs e)
        {
            
            if (this.wevUrl.CanGoForward)
            {
                this.wevUrl.GoForward();
            }
        }

    }
}
