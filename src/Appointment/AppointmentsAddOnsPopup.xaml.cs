/*
 * Shows a popup that lists the option rows of one add-on, lets the user set a quantity on each row
 * and then pick a row. The constructor fills the list and shows or hides the empty message. The
 * quantity picker saves a text for its own row in a dictionary. Tapping a row copies that row's
 * fields and its saved quantity into this page's fields, sets the done flag and closes the page.
 * OnDisappearing then raises CallbackEvent with the flag, so a listener reads the copied fields
 * after the page is gone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Animations;

namespace BaseXamarinApp.Views.Appointment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppointmentsAddOnsPopup : PopupPage
    {
        public bool _isPopupDone = false;
        readonly IProductBusiness _productBusiness;
        public List<AppointmentProductOptionsItemModel> _appointmentProductOptionsItemModelList;
        public string _itemId;
        public int _inventoryQuanity;
        public int _inventoryId;
        /// <summary>
        /// Points to the most recently built instance; it is set before InitializeComponent runs.
        /// </summary>
        internal static AppointmentsAddOnsPopup objAppointmentsAddOnsPopup;

        public AppointmentsAddOnsPopup(IProductBusiness productBusiness, List<AppointmentProductOptionsItemModel> appointmentProductOptionsItemModelList, string itemId, string AddonName)
        {
            _productBusiness = productBusiness;
            objAppointmentsAddOnsPopup = this;
            InitializeComponent();
            _itemId = itemId;

            titleMsg.Text = "Select Options/Quantity for  " + AddonName;

            // ToList makes a new list, so later adds or removes on the caller's list don't change
            // the rows shown.
            _appointmentProductOptionsItemModelList = appointmentProductOptionsItemModelList.ToList();
            
            AppointmentProductList.ItemsSource = _appointmentProductOptionsItemModelList;

            if (_appointmentProductOptionsItemModelList.Count() == 0)
            {
                noRecordsMessage.IsVisible = true;
            }
            else
            {
                noRecordsMessage.IsVisible = false;
            }
            
            AppointmentProductListLoader.IsRunning = false;


        }

        public ProductItemModel _productItemModel;
        internal String selectedQty;
        /// <summary>
        /// Keyed by row item. A row whose picker never changed has no entry here.
        /// </summary>
        private readonly Dictionary<AppointmentProductOptionsItemModel, String> _rowSelectedQty = new Dictionary<AppointmentProductOptionsItemModel, String>();
        internal String addonSize;
        internal String addonColor;
        internal String addonSample;
        internal String addonInventoryId;
        internal String addonBarCode;
        internal Double surCharge;

        #region popup Events

        public event EventHandler<bool> CallbackEvent;

        protected override void OnDisappearing()
        {
            // Runs on every disappearance, including the close button. The flag is false unless a
            // row was tapped.
            CallbackEvent?.Invoke(this, _isPopupDone);
        }

        private async void ClosesButton_Clicked(object sender, EventArgs e)
        {
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
        }
        #endregion
        private void QtyPicker_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {

                var AddonProductItem = (AppointmentProductOptionsItemModel)((Picker)sender).BindingContext;
                var picker = (Picker)sender;
                // The quantity is kept per row, so Select reads the picker of its own row.
                _rowSelectedQty[AddonProductItem] = "Quantity: "+AddonProductItem.stockList[picker.SelectedIndex].isStock.ToString();
            }
            catch (Exception ex)
            {
                // A failed cast or index, such as SelectedIndex -1, is caught and dropped, so the
                // row keeps any earlier entry.
                var errorMessage = ex.Message;
            }
        }

        private async void ClickGestureRecognizer_Clicked(object sender, EventArgs e)
        {
           
            try
            {
                var AddonProductItem = (AppointmentProductOptionsItemModel)((StackLayout)sender).BindingContext;
                addonSize= AddonProductItem.Size;
                addonColor = AddonProductItem.Color;
                addonSample = AddonProductItem.Sample;
                addonInventoryId = AddonProductItem.InventoryId;
                addonBarCode = AddonProductItem.BarCode;
                surCharge = AddonProductItem.Surcharge;
                // Null when this row's picker was never changed.
                selectedQty = _rowSelectedQty.TryGetValue(AddonProductItem, out var rowQty) ? rowQty : null;
                // Set before PopAsync so that OnDisappearing passes true to the listener.
                _isPopupDone = true;

                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
            }
            catch (Exception ex)
            {
                var errorMessage = ex.Message;
            }
        }
    }
}
