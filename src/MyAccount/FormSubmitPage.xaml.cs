/*
 * Shows a form's web address in a hybrid web view, with a progress bar visible while pages load
 * and buttons that step through the view's history. When the view calls its registered action, the
 * app pushes the pending forms and agreements page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static BaseXamarinApp.Custom.HybridWebView;
using static System.Net.WebUtility;
using BaseXamarinApp.Custom;
using BaseXamarinApp.Business;

namespace BaseXamarinApp.Views.MyAccount
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FormSubmitPage : ContentPage
    {

        public FormSubmitPage(object form)
        {
            InitializeComponent();
            // The URL is whatever the passed object's ToString returns.
            var formUrl = form.ToString();
            wvUrl.Source = formUrl;
        }

        protected async override void OnAppearing()
        { 
            base.OnAppearing();
            // The bar animates to 90% over 900 ms before the action is registered.
            await progress.ProgressTo(0.90, 900, Easing.SpringIn);
            // The data argument is ignored, and the push is posted to the main thread.
            wvUrl.RegisterAction(data => Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushAsync(new PendingFormsAgreements(App.Resolve<IDashboardBusiness>()));
            }));
        }

        void OnNavigating(object sender, WebNavigatingEventArgs e)
        {
            progress.IsVisible = true;
        }
        void OnNavigated(object sender, WebNavigatedEventArgs e)
        {
            progress.IsVisible = false;
        }
        async void OnBackButtonClicked(object sender, EventArgs e)
        {
            // Back steps through web history first and leaves this page only when none remains.
            if (wvUrl.CanGoBack)
            {
                wvUrl.GoBack();
            }
            else
            {
                await Navigation.PopAsync();
            }
        }
        void OnForwardButtonClicked(object sender, EventArgs e)
        {
            if (wvUrl.CanGoForward)
            {
                wvUrl.GoForward();
            }
        }
    }
}
