/*
 * Shows the customer's saved addresses during checkout, lets one be picked as the billing address,
 * and then moves on to payment or order confirmation. Each time the page appears, the list is
 * fetched again through the address business service. Addresses marked as the default billing
 * address start out selected. The row handlers and the radio button handlers keep exactly one
 * address flagged as IsSelected and copy it into the shared CheckoutDetailsModel. The continue
 * button reads that model, asks for the payment gateway and opens the next page.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using Plugin.InputKit.Shared.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views 
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BillingAddressDetailsPage : ContentPage
    {
        readonly IAddressBusiness _addressBusiness;
        /// <summary>
        /// Backing list for SavedAddressList, and the only place the IsSelected flags are changed.
        /// </summary>
        List<DisplayAddressDetailsModel> _addressDetailsModelList;
        public string _username, _apiKey, _customerId, _providerId;
        public bool _pickUpfromStore, _showShippingAddress;
        internal string AddressId;
        double _cartAmount;
        CheckoutDetailsModel _checkoutDetailsModel;
        /// <summary>
        /// Holds the most recently constructed instance of this page, assigned in the constructor.
        /// </summary>
        internal static BillingAddressDetailsPage objBillingAddressDetailsPage;
        public BillingAddressDetailsPage(IAddressBusiness addressBusiness, CheckoutDetailsModel checkoutDetailsModel = null)
        {
            _addressBusiness = addressBusiness;
            if (checkoutDetailsModel != null)
            {
                _cartAmount = checkoutDetailsModel.CartTotal;
            }
            _checkoutDetailsModel = checkoutDetailsModel;
            // The indexer requires these four keys to already exist in the application properties
            // when the page is built.
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            _providerId = Application.Current.Properties["ProviderId"].ToString();
            InitializeComponent();
            objBillingAddressDetailsPage = this;

            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                this.bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                this.bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
            }
            // Runs on every appearance, so a return from the add or edit address page shows the
            // updated list.
            GetAddressListData();
        }

        private async void GetAddressListData(List<DisplayAddressDetailsModel> addressList = null)
        {
            try
            {

                addressBillingListLoader.IsVisible = true;
                addressBillingListLoader.IsRunning = true;
                // A null argument means fetch from the service; a supplied list is shown as given,
                // without default-billing marking.
                if (addressList == null)
                {
                    var addresslist = await _addressBusiness.GetAddressListByCustomerId(_username, _apiKey, "&customerId=" + _customerId);
                    // Entries with an empty or null Address are dropped before anything is
                    // selected or displayed.
                    _addressDetailsModelList = addresslist.Where(c => !string.IsNullOrEmpty(c.Address)).ToList();
                    _addressDetailsModelList.Where(c => c.DefaultBilling == true).ToList().ForEach(w => w.IsSelected = true);

                    // Takes the first selected entry, so with several default billing addresses
                    // the earliest in service order wins; with none it is null.
                    _checkoutDetailsModel.BillingAddressDetails = _addressDetailsModelList.Where(w => w.IsSelected == true).FirstOrDefault();
                    // OrderBy is stable, so defaults move to the top and the rest keep their
                    // order; for example [A, B(default), C] becomes [B, A, C].
                    _addressDetailsModelList = _addressDetailsModelList.OrderBy(c => c.DefaultBilling == true ? 0 : 1).ToList();
                    SavedAddressList.ItemsSource = _addressDetailsModelList;
                }
                else
                {
                    _addressDetailsModelList = addressList.ToList();
                    SavedAddressList.ItemsSource = _addressDetailsModelList;
                }
                // With no usable addresses, the empty-list message is shown in place of rows.
                noRecordsMessage.IsVisible = _addressDetailsModelList.Count() == 0;
                addressBillingListLoader.IsVisible = false;
                addressBillingListLoader.IsRunning = false;
            }
            catch (Exception ex)
            {
                var m = ex.Message;
            }
        }

        void SavedAddressList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem != null)
            {
                DisplayAddressDetailsModel obj = e.SelectedItem as DisplayAddressDetailsModel;
                // Clearing every flag first keeps at most one address selected.
                _addressDetailsModelList.Where(w => w.IsSelected == true).ToList().ForEach(w => w.IsSelected = false);
                // Select is lazy, so ToList is what actually runs the IsSelected assignment on the
                // entry with the tapped AddressId.
                _addressDetailsModelList.Where(w => w.AddressId == obj.AddressId).Select(w => w.IsSelected = true).ToList();
                SavedAddressList.ItemsSource = _addressDetailsModelList;
                // The model is updated from the flags, not from the tapped item. The SelectedItem
                // is then reset to null so the same row can be tapped again, and the null check
                // above ignores the event that the reset raises.
                _checkoutDetailsModel.BillingAddressDetails = _addressDetailsModelList.Where(w => w.IsSelected == true).FirstOrDefault();
                (sender as ListView).SelectedItem = null;
            }
        }

        async void Button_Clicked(object sender, EventArgs e)
        {
            // Falls back to the current flags if no selection has been recorded in the model yet.
            if (_checkoutDetailsModel.BillingAddressDetails == null)
            {
                _checkoutDetailsModel.BillingAddressDetails = _addressDetailsModelList.Where(w => w.IsSelected == true).FirstOrDefault();
            }
            GateWayModel paymentGateway = await _addressBusiness.GetPaymentGateway(_username, _apiKey);
            _checkoutDetailsModel.GateWayModel = paymentGateway;
            // When the gateway is null, the button does nothing and the user stays on this page.
            if (paymentGateway != null)
            {
                // The sentinel "No Result" means no gateway applies, so checkout skips payment and
                // goes straight to confirmation.
                if (paymentGateway.GateWay != "No Result")
                {
                    await Navigation.PushAsync(new PaymentPage(App.Resolve<IPaymentBusiness>(), _checkoutDetailsModel));
                }
                else
                {
                    await Navigation.PushAsync(new ConfirmPage(App.Resolve<ICheckoutBusiness>(), App.Resolve<ICartBusiness>(), _checkoutDetailsModel));
                }
            }
        }

        void RadioButton_Clicked(object sender, EventArgs e)
        {
            // Each radio button's BindingContext is the address row it is drawn in, so it
            // identifies the chosen entry.
            DisplayAddressDetailsModel obj = (DisplayAddressDetailsModel)(sender as Plugin.InputKit.Shared.Controls.RadioButton).BindingContext;
            _addressDetailsModelList.Where(w => w.IsSelected == true).ToList().ForEach(w => w.IsSelected = false);
            _addressDetailsModelList.Where(w => w.AddressId == obj.AddressId).Select(w => w.IsSelected = true).ToList();
            SavedAddressList.ItemsSource = _addressDetailsModelList;
            _checkoutDetailsModel.BillingAddressDetails = _addressDetailsModelList.Where(w => w.IsSelected == true).FirstOrDefault();
        }

        async void AddNewAddress_Clicked(object sender, EventArgs e)
        {
            try
            {
                // An id of "0" makes the save-address page start a new address rather than load an
                // existing one.
                AddressId = "0";
                // Tags the product address page, if one exists, so that it treats the save as a
                // billing address.
                if (Product.ProductAdressDetailsPage.objProductAdressDetailsPage != null)
                    Product.ProductAdressDetailsPage.objProductAdressDetailsPage.productType = "Billing";
                await Navigation.PushAsync(new Product.ProductSaveAddress(App.Resolve<IAddressBusiness>(), false, false,AddressId));
            }
            catch (Exception ex)
            {
                var m = ex.Message;
            } 
        }

        async void EditAddress_Clicked(object sender, EventArgs e)
        {
            try
            {
                var type= (sender as Label);
                
                // The edit label carries the address id in its TabIndex, which is turned into a
                // string for the save-address page.
                AddressId = type.TabIndex.ToString();
                if (Product.ProductAdressDetailsPage.objProductAdressDetailsPage != null)
                    Product.ProductAdressDetailsPage.objProductAdressDetailsPage.productType = "Billing";
                await Navigation.PushAsync(new Product.ProductSaveAddress(App.Resolve<IAddressBusiness>(), false, false,AddressId));
            }
            catch (Exception ex)
            {
                var m = ex.Message;
            }
        }
    }
}
