/*
 * Shows the signed-in customer's pending forms and agreements and opens one for signing when it is
 * tapped. The constructor reads the user name, API key, customer id and provider id from the
 * application properties. OnAppearing passes these to the dashboard business to fetch the pending
 * forms and binds the result to the list view. Tapping a row's Frame pushes a FormSubmitPage for
 * that item's URL, and another tap opens the FormsandAgreements page.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.MyAccount
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PendingFormsAgreements : ContentPage
    {
        private readonly IDashboardBusiness _dashboardBusiness;
        public string _username, _apiKey, _customerId, _providerId;
        public List<PendingAgreementFormsModel> _pendingAgreementModelList;
        private List<CustomerPendingFormsModel> _customerPendingFormsModelsList;
        public PendingFormsAgreements(IDashboardBusiness dashboardBusiness)
        {
            // The Properties indexer throws if a key is missing, so these four keys must be set
            // before this page is built. The background image key is the only optional one.
            _dashboardBusiness = dashboardBusiness;
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            _providerId = Application.Current.Properties["ProviderId"].ToString();
            InitializeComponent();
            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
            }
        }

        /// <summary>
        /// This runs every time the page appears, including on return from a form page, so the list
        /// is reloaded after each visit. If the service call throws, an alert is shown and the
        /// loader is hidden.
        /// </summary>
        protected async override void OnAppearing()
        {
            pendingformsandagreementsLoader.IsRunning = true;
            pendingformsandagreementsLoader.IsVisible = true;
            // For example, providerId "7" and customerId "42" give "&providerId=7&customerId=42".
            var parameters = "&providerId=" + _providerId + "&customerId=" + _customerId;
            try
            {
                var customerPendingForms = await _dashboardBusiness.GetCustomerPendingForms(_username, _apiKey, parameters);
                pendinglistview.ItemsSource = customerPendingForms;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }
            finally
            {
                pendingformsandagreementsLoader.IsRunning = false;
                pendingformsandagreementsLoader.IsVisible = false;
            }

        }
        private void TapGestureRecognizerSign_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The Frame's binding context must be a PendingAgreementFormsModel. Otherwise the
                // cast gives null, the next line throws, and the catch stops the navigation.
                var formSubmit = (sender as Frame).BindingContext;
                var formSubmitURL = (formSubmit as PendingAgreementFormsModel).WebVwURLSource;
                // A null, relative or malformed URL string throws here, so no page is pushed.
                Uri webURL = new Uri(formSubmitURL);
                // PushAsync is not awaited, so the handler returns before navigation finishes, and
                // errors from the push do not reach the catch.
                Navigation.PushAsync(new FormSubmitPage(webURL));
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
            }
        }
        /// <summary>
        /// Does the same as the Sign handler, opening FormSubmitPage for the tapped item's URL.
        /// </summary>
        private void TapGestureRecognizerSigned_Tapped(object sender, EventArgs e)
        {
            try
            {
                var formSubmit = (sender as Frame).BindingContext;
                var formSubmitURL = (formSubmit as PendingAgreementFormsModel).WebVwURLSource;
                Uri webURL = new Uri(formSubmitURL);
                Navigation.PushAsync(new FormSubmitPage(webURL));
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
            }
        }

        private void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new FormsandAgreements());
        }
    }



}
