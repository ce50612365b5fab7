/*
 * Shows the signed-in customer's saved addresses and lets them add, edit or delete one.
 * Credentials are read from application properties at construction and sent with every address
 * service call. Each time the page appears the list is fetched again, so changes made on the
 * address editor page show up on return. Deletion happens only after a confirmation popup, and the
 * list is then rebuilt locally instead of fetched again.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using BaseXamarinApp.Views.Product;
using BaseXamarinApp.Views.PopUp;

namespace BaseXamarinApp.Views.MyAccount
{
    public partial class ManageAddressPage : ContentPage
    {
        private readonly IAddressBusiness _addressBusiness;
        private List<DisplayAddressDetailsModel> _manageaddressModelList;

        public string _username;
        public string _apiKey;
        public string _customerId;
        public bool _pickUpfromStore;
        public bool _showShippingAddress;
        internal string AddressId = default;

        /// <summary>
        /// Holds the most recently constructed instance; each new page overwrites it.
        /// </summary>
        internal static ManageAddressPage objManageAddressPage;
        public ManageAddressPage(IAddressBusiness addressBusiness)
        {
            _addressBusiness = addressBusiness;
            
            // The Properties indexer throws if a key is missing, so "CustomerName", "apiKey" and
            // "customerId" must be set before this page is built.
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();

            InitializeComponent();
            objManageAddressPage = this;
            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                bgImage.Source = (ImageSource)Application.Current.Properties["backgroundImageSource"].ToString();
            }
        }

        /// <summary>
        /// Runs on first display and again whenever the page returns to the top of the navigation
        /// stack.
        /// </summary>
        protected override void OnAppearing()
        {
            GetAddressListData();
        }

        internal bool manageAddress = false;

        /// <summary>
        /// With no argument the list comes from the service; a supplied list is shown as a copy
        /// without a service call.
        /// </summary>
        private async void GetAddressListData(List<DisplayAddressDetailsModel> addressList = null)
        {
            manageaddressListLoader.IsVisible = true;
            manageaddressListLoader.IsRunning = true;
            if (addressList == null)
            {
                var addressResult = await _addressBusiness.GetAddressListByCustomerId(_username, _apiKey, ("&customerId=" + _customerId));
                // Entries whose Address is null or empty are dropped before display.
                _manageaddressModelList = addressResult.Where(c => !string.IsNullOrEmpty(c.Address)).ToList();
                // Key 0 for the default billing address, 1 otherwise; OrderBy is stable, so
                // service order [A, B(default), C] becomes [B, A, C].
                _manageaddressModelList = _manageaddressModelList.OrderBy(c => c.DefaultBilling ? 0 : 1).ToList();
                SavedAddressList.ItemsSource = _manageaddressModelList; 
            }
            else
            {
                _manageaddressModelList = addressList.ToList();
                SavedAddressList.ItemsSource = _manageaddressModelList;
            }
            manageaddressListLoader.IsVisible = false;
            manageaddressListLoader.IsRunning = false;
        }
        private void SavedAddressList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem != null)
            {
                var item = e.SelectedItem as DisplayAddressDetailsModel;
                // Clearing the selection lets the same row be tapped again; the resulting null
                // SelectedItem event is ignored by the check above.
                SavedAddressList.SelectedItem = null;
                item.IsSelected = true;
            }
        }

        private async void AddNewAddress_Clicked(object sender, EventArgs e)
        {
            try
            {
                manageAddress = true;
                await Navigation.PushAsync(new ProductSaveAddress(App.Resolve<IAddressBusiness>(), false, false, "0"));
            }
            catch (Exception ex)
            {
                string exMessage = ex.Message;
            }
        }

        private async void RemoveItem_Clicked(object sender, EventArgs e)
        {
            // The tapped Label's BindingContext is the row's address model.
            var send = sender as Label;
            var address = send.BindingContext as DisplayAddressDetailsModel;
            var confirm = new ConfirmPopup("Warning", "Are you sure do you want delete address.", "OK", "Cancel");
            var cConfirm = await confirm.Show();
            if (cConfirm)
            {
                DeleteAddress(address.AddressId);
            }
        }
        private async void DeleteAddress(int id)
        {
            List<DisplayAddressDetailsModel> addresslist = new List<DisplayAddressDetailsModel>();
            // The customer and address ids go to the service as query-string fragments.
            var deleted = await _addressBusiness.DeleteAddress(_username, _apiKey, ("&customerId=" + _customerId + "&addressId=" + id));
            if (deleted)
            {
                var removeresult = _manageaddressModelList.Where(i => i.AddressId == id).FirstOrDefault();
                addresslist.Remove(removeresult);
                // Keeps every address except the deleted id, in its current order.
                foreach (var item in _manageaddressModelList.Where(i => i.AddressId != id).ToList())
                {
                    addresslist.Add(item);
                }
                _manageaddressModelList = addresslist;
                // A new list is assigned because changing a List<T> in place raises no change
                // notification for the ListView.
                SavedAddressList.ItemsSource = _manageaddressModelList;
                var popup = new AlertPopup("A", "Address deleted successfully.", true,50, 30);
                popup.Show();
            }
        }
        private async void EditAddress_Clicked(object sender, EventArgs e)
        {
            try
            {
                Label lbl = (Label)sender;                
                // The address id is taken from the tapped label's TabIndex.
                AddressId =lbl.TabIndex.ToString();
                manageAddress = true;

                // The id string tells the editor which address to load; the add handler passes
                // "0".
                await Navigation.PushAsync(new ProductSaveAddress(App.Resolve<IAddressBusiness>(), false, false, AddressId));
            }
            catch(Exception ex)
            {
                string exMessage = ex.Message;
            }
        }

        /// <summary>
        /// Returning true suppresses the default back navigation after MyAccountPage is pushed.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Navigation.PushAsync(new MyAccountPage());
            return true;
        }
    }
    
}
