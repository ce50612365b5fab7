/*
 * Signs the user out by deleting stored session values from Application.Current.Properties and
 * then sends them to a sign-in or setup page. Every removal first checks ContainsKey, so keys that
 * are already missing are skipped. When the page appears, six session keys are removed and the
 * store is saved. Each of the two buttons removes those same keys plus more, saves, and then
 * pushes a new page. The back button is disabled, so the buttons are the only way off this page.
 */
using BaseXamarinApp.Business;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LogoutPage : ContentPage
    {
        public NavigationPage NavigationPage { get; private set; }

        public LogoutPage()
        {
            InitializeComponent();

        }

        /// <summary>
        /// Runs every time the page appears and removes the six core session keys. The
        /// selected-location keys are not removed here, so they stay until one of the buttons
        /// clears them. Because this is async void, the base page does not wait for the save to
        /// finish.
        /// </summary>
        protected override async void OnAppearing()
        {
            if (Application.Current.Properties.ContainsKey("apiKey"))
            {
                Application.Current.Properties.Remove("apiKey");
            }
            if (Application.Current.Properties.ContainsKey("CustomerName"))
            {
                Application.Current.Properties.Remove("CustomerName");
            }
            if (Application.Current.Properties.ContainsKey("customerId"))
            {
                Application.Current.Properties.Remove("customerId");
            }
            if (Application.Current.Properties.ContainsKey("CustomerFullName"))
            {
                Application.Current.Properties.Remove("CustomerFullName");
            }
            if (Application.Current.Properties.ContainsKey("Pin"))
            {
                Application.Current.Properties.Remove("Pin");
            }
            if (Application.Current.Properties.ContainsKey("UserLoggedIn"))
            {
                Application.Current.Properties.Remove("UserLoggedIn");
            }
            // Writes the changed dictionary to storage, so the removed keys do not come back after
            // the app restarts.
            await Application.Current.SavePropertiesAsync();
        }

        /// <summary>
        /// Returning true marks the back press as handled, so it does nothing.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        /// <summary>
        /// Partial sign-out: removes the six session keys and the selected location. It leaves
        /// appurl, ProviderId and the image keys in place, then opens the login page.
        /// </summary>
        private async void Button_Clicked(object sender, EventArgs e)
        {
            if (Application.Current.Properties.ContainsKey("apiKey"))
            {
                Application.Current.Properties.Remove("apiKey");
            }
            if (Application.Current.Properties.ContainsKey("CustomerName"))
            {
                Application.Current.Properties.Remove("CustomerName");
            }
            if (Application.Current.Properties.ContainsKey("customerId"))
            {
                Application.Current.Properties.Remove("customerId");
            }
            if (Application.Current.Properties.ContainsKey("CustomerFullName"))
            {
                Application.Current.Properties.Remove("CustomerFullName");
            }
            if (Application.Current.Properties.ContainsKey("Pin"))
            {
                Application.Current.Properties.Remove("Pin");
            }
            if (Application.Current.Properties.ContainsKey("UserLoggedIn"))
            {
                Application.Current.Properties.Remove("UserLoggedIn");

            }
            // The location keys are cleared by both button handlers but not by OnAppearing.
            if(Application.Current.Properties.ContainsKey("SelectedLocationId"))
            {
                Application.Current.Properties.Remove("SelectedLocationId");
            }
            if (Application.Current.Properties.ContainsKey("SelectedLocationName"))
            {
                Application.Current.Properties.Remove("SelectedLocationName");
            }
            // The save is awaited before navigation, so the removals are written before the next
            // page is built.
            await Application.Current.SavePropertiesAsync();
            // PushAsync puts LoginPage on top of this page, and this page stays underneath it on
            // the stack. ILoginBusiness is resolved through App.Resolve and passed to the
            // constructor.
            await Navigation.PushAsync(new LoginPage(App.Resolve<ILoginBusiness>()));
        }
        /// <summary>
        /// Full reset: removes everything Button_Clicked removes, then opens AppUrlPage.
        /// </summary>
        private async void Button_Clicked_1(object sender, EventArgs e)
        {
            if (Application.Current.Properties.ContainsKey("apiKey"))
            {
                Application.Current.Properties.Remove("apiKey");
            }
            if (Application.Current.Properties.ContainsKey("CustomerName"))
            {
                Application.Current.Properties.Remove("CustomerName");
            }
            if (Application.Current.Properties.ContainsKey("customerId"))
            {
                Application.Current.Properties.Remove("customerId");
            }
            if (Application.Current.Properties.ContainsKey("CustomerFullName"))
            {
                Application.Current.Properties.Remove("CustomerFullName");
            }
            if (Application.Current.Properties.ContainsKey("Pin"))
            {
                Application.Current.Properties.Remove("Pin");
            }
            if (Application.Current.Properties.ContainsKey("UserLoggedIn"))
            {
                Application.Current.Properties.Remove("UserLoggedIn");
            }
            // appurl, ProviderId, backgroundImageSource and logoImageSource are the only keys that
            // Button_Clicked does not remove.
            if (Application.Current.Properties.ContainsKey("appurl"))
            {
                Application.Current.Properties.Remove("appurl");
            }
            if (Application.Current.Properties.ContainsKey("ProviderId"))
            {
                Application.Current.Properties.Remove("ProviderId");
            }
            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                Application.Current.Properties.Remove("backgroundImageSource");
            }
            if (Application.Current.Properties.ContainsKey("logoImageSource"))
            {
                Application.Current.Properties.Remove("logoImageSource");
            }
            if (Application.Current.Properties.ContainsKey("SelectedLocationId"))
            {
                Application.Current.Properties.Remove("SelectedLocationId");
            }
            if (Application.Current.Properties.ContainsKey("SelectedLocationName"))
            {
                Application.Current.Properties.Remove("SelectedLocationName");
            }
            await Application.Current.SavePropertiesAsync();
            // AppUrlPage is created with no arguments and pushed on top of this page.
            await Navigation.PushAsync(new AppUrlPage());
        }
    }
}
