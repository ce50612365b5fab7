/*
 * Shows a menu of five billing entries and opens the matching billing page when one is tapped. The
 * constructor reads the customer name, API key, customer id and provider id from
 * Application.Current.Properties, then applies a stored background image if one is saved.
 * OnAppearing rebuilds the menu each time the page is shown. The tap handler maps the tapped
 * entry's Type to a page, resolving its business services through App.Resolve.
 */
using System;
using System.Collections.Generic;
using BaseXamarinApp.Common;
using BaseXamarinApp.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.MyAccount
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyBillingPage : ContentPage
    {
        public string _username;
        public string _apiKey, _customerId, _providerId;
        public MyBillingPage()
        {
            // Properties is a dictionary whose indexer throws when a key is absent, so all four
            // keys must be stored before this page is constructed.
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            _providerId = Application.Current.Properties["ProviderId"].ToString();
            // Must run before bgImage is touched below, because it creates the elements named in
            // the XAML.
            InitializeComponent();
            if (Application.Current.Properties.ContainsKey(nameof(Constants.backgroundImageSource)))
            {
                bgImage.Source = Application.Current.Properties[nameof(Constants.backgroundImageSource)].ToString();
            }
        }
        protected override void OnAppearing()
        {
            int CountNotification;
            if (Application.Current.Properties.ContainsKey(nameof(Constants.NotificationCount)) && !string.IsNullOrEmpty(Application.Current.Properties[nameof(Constants.NotificationCount)].ToString()))
            {
                // Reached only when the key exists and its text is non-empty; int.Parse still
                // throws on text that is not a whole number.
                CountNotification = int.Parse(Application.Current.Properties[nameof(Constants.NotificationCount)].ToString());
            }
            // A fresh list replaces ItemsSource on every appearance. Each Type here must equal, in
            // lowercase, one of the case labels in the tap handler.
            var myAccountList = new List<MyAccountModel>();
            myAccountList.Add(new MyAccountModel() { Name = "Outstanding Payments", Type = "outstanding", Icon = "\uE923", IconCount = 0, IconFamilyType = 0 });
            myAccountList.Add(new MyAccountModel() { Name = "All Invoices", Type = "invoice", Icon = "\uE91F", IconCount = 0, IconFamilyType = 0 });
            myAccountList.Add(new MyAccountModel() { Name = "CC on File", Type = "ccfile", Icon = "\uE92F", IconCount = 0, IconFamilyType = 2 });
            myAccountList.Add(new MyAccountModel() { Name = "Subscription Plans", Type = "subscription", Icon = "\uE91C", IconCount = 0, IconFamilyType = 2 });
            myAccountList.Add(new MyAccountModel() { Name = "Account Summary", Type = "account", Icon = "\uE926", IconCount = 0, IconFamilyType = 1 });
            MyBillingList.ItemsSource = myAccountList;
        }
        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The tap gesture sits on the row's StackLayout, whose BindingContext is that
                // row's MyAccountModel. Lowercasing makes the match case-insensitive. A Type with
                // no matching case navigates nowhere, and a failed cast or null lands in the
                // catch, so the tap does nothing.
                var menu = (((StackLayout)sender).BindingContext as MyAccountModel).Type.ToLower();
                switch (menu)
                {
                    case "outstanding":
                        await Navigation.PushAsync(new OutstandingPaymentPage(App.Resolve<Business.IMyAccountBusiness>()));
                        break;
                    case "invoice":
                        await Navigation.PushAsync(new MyInvoicePage(App.Resolve<Business.IMyAccountBusiness>(), App.Resolve<Business.IPaymentBusiness>(), false));
                        break;
                    case "ccfile":
                        await Navigation.PushAsync(new CCCardDetailsPage(App.Resolve<Business.IMyAccountBusiness>()));
                        break;
                    case "subscription":
                        await Navigation.PushAsync(new SubscriptionPlansPage(App.Resolve<Business.IMyAccountBusiness>()));
                        break;
                    case "account":
                        await Navigation.PushAsync(new AccountSummaryPage(App.Resolve<Business.IMyAccountBusiness>()));
                        break;
                }
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
            }
        }

        /// <summary>
        /// Returning true marks the back press as handled, so the platform's default back action
        /// does not also run.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            this.Navigation.PopAsync();
            return true;
        }
    }
}
