/*
 * Checkout page that shows the store pickup address and/or the customer's saved shipping
 * addresses, lets the user pick one shipping address, and passes the choice on to the next
 * checkout page. The constructor reads session values from Application.Current.Properties.
 * OnAppearing reloads the lists every time the page shows. The selection handlers keep one
 * IsSelected item in the bound list and copy it into the shared CheckoutDetailsModel. Before
 * pushing ProductSaveAddress, the add and edit handlers set AddressId and productType.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Product
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductAdressDetailsPage : ContentPage
    {
        private readonly IAddressBusiness _addressBusiness;
        /// <summary>
        /// Filtered list bound to SavedAddressList; the selection handlers flip IsSelected on these
        /// items and read the selected one back from it.
        /// </summary>
        private List<DisplayAddressDetailsModel> _addressDetailsModelList;
        private PickupAddressDetailsModel _pickupAddressDetailsModel;
        public string _username;
        public string _apiKey;
        public string _customerId;
        public string _providerId;
        public bool _pickUpfromStore;
        public bool _showShippingAddress;
        /// <summary>
        /// This same instance is handed to the billing or confirm page, carrying the
        /// PickupAddressDetails and ShippingAddressDetails filled in here.
        /// </summary>
        private CheckoutDetailsModel _checkoutDetailsModel;
#pragma warning disable
        /// <summary>
        /// The constructor sets it to the newest instance, so each new page replaces the previous
        /// reference.
        /// </summary>
        internal static ProductAdressDetailsPage objProductAdressDetailsPage;
#pragma warning restore
        private double _totalCartValue;
#pragma warning disable
        internal string AddressId;
        internal string productType;
#pragma warning restore

        public ProductAdressDetailsPage(IAddressBusiness addressBusiness, bool pickUpfromStore, bool showShippingAddress, CheckoutDetailsModel checkoutDetailsModel = null)
        {
            _addressBusiness = addressBusiness;
            _pickUpfromStore = pickUpfromStore;
            _showShippingAddress = showShippingAddress;
            // Only a copy of the total is kept here; Proceed_clicked reads CartTotal from the
            // model itself.
            _totalCartValue = checkoutDetailsModel.CartTotal;
            _checkoutDetailsModel = checkoutDetailsModel;
            // The indexer needs each key to exist already; a missing key throws
            // KeyNotFoundException before InitializeComponent runs.
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            _providerId = Application.Current.Properties["ProviderId"].ToString();
            InitializeComponent();
            objProductAdressDetailsPage = this;
            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
            }
        }
        protected override void OnAppearing()
        {
            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
            }
            // Passes no list, so each appearance, including a return from ProductSaveAddress,
            // fetches fresh data from the service.
            GetAddressListData();
        }
        /// <summary>
        /// async void: exceptions from the address calls are caught here, because callers do not
        /// observe them and the try in Handle_Refreshing does not catch them after the first await.
        /// </summary>
        private async void GetAddressListData(List<DisplayAddressDetailsModel> addressList = null)
        {
            addressShpListLoader.IsVisible = true;
            addressShpListLoader.IsRunning = true;
            try
            {
            if (_pickUpfromStore)
            {
                PickupAddressDetailsModel pickUpStoreAddress = await _addressBusiness.GetPicUpStoreAddressListByProviderId(_username, _apiKey, "&spId=" + _providerId);
                // The label and the checkout model are set only when a pickup address came back;
                // otherwise the pickup layout keeps its earlier visibility.
                if (pickUpStoreAddress.PickupAddress != null)
                {
                    _checkoutDetailsModel.PickupAddressDetails = pickUpStoreAddress;
                    layoutPickUpAddress.IsVisible = true;
                    pickupAddressLabel.IsVisible = true;
                    pickupAddressLabel.Text = pickUpStoreAddress.PickupAddress;
                    _pickupAddressDetailsModel = pickUpStoreAddress;
                }
            }
            else
            {
                layoutPickUpAddress.IsVisible = false;
                pickupAddressLabel.IsVisible = false;
            }
            if (_showShippingAddress)
            {
                layoutShippingAddress.IsVisible = true;
                stkShippingAddressHeading.IsVisible = true;
                // A null list means fetch and choose the default selection. A list passed in is
                // only filtered and bound, and ShippingAddressDetails is left unchanged.
                if (addressList == null)
                {
                    var displayAddressDetailsModels = await _addressBusiness.GetAddressListByCustomerId(_username, _apiKey, "&customerId=" + _customerId);
                    // Entries whose Address is null or empty are dropped, so they never show and
                    // can never be selected.
                    _addressDetailsModelList = displayAddressDetailsModels.Where(c => !string.IsNullOrEmpty(c.Address)).ToList();
                    // Every default-shipping entry is marked selected. If there are several,
                    // FirstOrDefault below picks the first in service order.
                    var savedAddresDefaultShipping = _addressDetailsModelList.Where(c => c.DefaultShipping == true).ToList();
                    savedAddresDefaultShipping.ForEach(w =>
                    {

                        w.IsSelected = true;

                    });
                    _checkoutDetailsModel.ShippingAddressDetails = _addressDetailsModelList.Where(w => w.IsSelected == true).FirstOrDefault();
                    // OrderBy is stable, so defaults move to the front and the rest keep their
                    // order: [A, B(default), C] becomes [B, A, C].
                    _addressDetailsModelList = _addressDetailsModelList.OrderBy(c => c.DefaultShipping ? 0 : 1).ToList();
                    SavedAddressList.ItemsSource = _addressDetailsModelList;
                }
                else
                {
                    _addressDetailsModelList = addressList.Where(c => !string.IsNullOrEmpty(c.Address)).ToList();
                    SavedAddressList.ItemsSource = _addressDetailsModelList;
                }
                // The empty message is shown whenever the filtered list has no items, including
                // when every address was blank.
                noRecordsMessage.IsVisible = _addressDetailsModelList == null || _addressDetailsModelList.Count() <= 0;
            }
            else
            {
                layoutShippingAddress.IsVisible = false;
                stkShippingAddressHeading.IsVisible = false;
            }
            }
            catch (Exception ex)
            {
                // Errors are swallowed, and finally still hides the loader and ends the
                // pull-to-refresh spinner.
                var _ = ex.Message;
            }
            finally
            {
                addressShpListLoader.IsVisible = false;
                addressShpListLoader.IsRunning = false;
                SavedAddressList.IsRefreshing = false;
            }
        }
        private void SavedAddressList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // The guard is needed because clearing SelectedItem at the end raises this event again
            // with null.
            if (e.SelectedItem != null)
            {
                var model = e.SelectedItem as DisplayAddressDetailsModel;
                // Clearing every selected item first keeps at most one AddressId selected.
                var allSavedAddres = _addressDetailsModelList.Where(w => w.IsSelected == true).ToList();
                allSavedAddres.ForEach(w =>
                {

                    w.IsSelected = false;

                });
                // ToList forces the lazy Select to run, which is when the IsSelected assignments
                // actually happen.
                _addressDetailsModelList.Where(w => w.AddressId == model.AddressId).Select(w => w.IsSelected = true).ToList();
                SavedAddressList.ItemsSource = _addressDetailsModelList;
                _checkoutDetailsModel.ShippingAddressDetails = _addressDetailsModelList.Where(w => w.IsSelected == true).FirstOrDefault();

                ((ListView)sender).SelectedItem = null;
            }
        }
        private async void Proceed_clicked(object sender, System.EventArgs e)
        {
            // A positive total goes to billing. A zero or negative total skips billing, loads the
            // payment gateway, and opens the confirm page directly.
            if (_checkoutDetailsModel.CartTotal > 0)
            {
                await Navigation.PushAsync(new BillingAddressDetailsPage(App.Resolve<IAddressBusiness>(), _checkoutDetailsModel));

            }
            else
            {
                _checkoutDetailsModel.GateWayModel = await _addressBusiness.GetPaymentGateway(_username, _apiKey);
                await Navigation.PushAsync(new ConfirmPage(App.Resolve<ICheckoutBusiness>(), App.Resolve<ICartBusiness>(), _checkoutDetailsModel));
            }
        }
        private async void AddNewAddress_Clicked(object sender, EventArgs e)
        {
            // The add path passes "0" where the edit path passes the row's id.
            AddressId = "0";
            productType = "Product";
            await Navigation.PushAsync(new ProductSaveAddress(App.Resolve<IAddressBusiness>(), _pickUpfromStore, _showShippingAddress, AddressId));
        }
        private async void EditAddress_Clicked(object sender, EventArgs e)
        {
            try
            {
                var model = (Label)sender;
                // The address id is read from the Label's TabIndex, so the row template must bind
                // the id there; a sender that is not a Label throws and is caught below.
                AddressId = model.TabIndex.ToString();
                productType = "Product";
                await Navigation.PushAsync(new ProductSaveAddress(App.Resolve<IAddressBusiness>(), _pickUpfromStore, _showShippingAddress, AddressId));
            }
            catch (Exception ex)
            {
                var _ = ex.Message;
            }
        }

        private void RadioButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                var radioButton = (Plugin.InputKit.Shared.Controls.RadioButton)sender;
                // The row's model comes from the radio button's BindingContext. The same
                // clear-then-set selection as in ItemSelected follows, without resetting
                // SelectedItem.
                var dataItem = (DisplayAddressDetailsModel)radioButton.BindingContext;
                var allSavedAddres = _addressDetailsModelList.Where(w => w.IsSelected == true).ToList();
                allSavedAddres.ForEach(w =>
                {

                    w.IsSelected = false;

                });
                _addressDetailsModelList.Where(w => w.AddressId == dataItem.AddressId).Select(w => w.IsSelected = true).ToList();
                SavedAddressList.ItemsSource = _addressDetailsModelList;
                _checkoutDetailsModel.ShippingAddressDetails = _addressDetailsModelList.Where(w => w.IsSelected == true).FirstOrDefault();
            }
            catch (Exception ex)
            {
                var _ = ex.Message;
            }
        }
        /// <summary>
        /// Pull-to-refresh handler; GetAddressListData ends the spinner in its finally block.
        /// </summary>
        void Handle_Refreshing(object sender, System.EventArgs e)
        {
            try
            {
                addressShpListLoader.IsRunning = false;
                GetAddressListData();
            }
            catch (Exception ex)
            {
                var _ = ex.Message;
            }
        }
    }
}
