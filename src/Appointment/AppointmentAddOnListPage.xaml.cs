/*
 * Shows the add-ons for a chosen appointment service, lets the user select or clear them, and then
 * moves on to slot or purchase-number selection. Service add-ons are switched on and off directly
 * in the shared item list. Product add-ons first load their options from the business layer and
 * open a popup, and the popup's callback marks the item and records the chosen options. The
 * _userTapped flag is shared by every handler and keeps a second tap from starting while one is
 * running. Next reads the selections and the at-least-one requirement before pushing the following
 * page.
 */
using BaseXamarinApp.Model;
using BaseXamarinApp.Views.PopUp;
using BaseXamarinApp.Business;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Appointment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppointmentAddOnListPage : ContentPage
    {
        /// <summary>
        /// Business services passed in by the caller; the add-on list and product options are
        /// loaded through _appointmentBusiness.
        /// </summary>
        private readonly IAppointmentBusiness _appointmentBusiness;
        private readonly ICartBusiness _cartBusiness;
        private string _locationId;
        private string _resourceId;
        /// <summary>
        /// Unfiltered copy of the add-ons that the search filters against, so clearing the search
        /// brings back every item.
        /// </summary>
        private List<AppointmentAddOnItemModel> _appointmentAddOnItemModelList;
        /// <summary>
        /// Working list whose IsSelected flags the toggle handlers change, and which Next reads to
        /// collect selections.
        /// </summary>
        private IEnumerable<AppointmentAddOnItemModel> _appointmentAddOnItemList;
        /// <summary>
        /// Set to the newest instance in the constructor, so other code can reach this page through
        /// the type.
        /// </summary>
        internal static AppointmentAddOnListPage objAppointmentAddOnListPage;
        private string AddonName;
        public double serviceAddonPrice;
        public double productAddonPrice;
        internal string AddonProductItemId;
        /// <summary>
        /// "0" means no service add-on is selected; the handlers set it to the item's AddonItemId
        /// when a service ends up selected.
        /// </summary>
        internal string AddonServiceItemId = "0";
        internal string AddonType;
        internal string AddonProductType;
        private string productImage;
        private string serviceImage;
        internal bool isSlected;
        private AppointmentItemModel _selectedAppoinmentItemModel;
        private List<MaximumallowedpersonsModel> _maximumallowedpersonsModel;
        private string _maxallowSelected;
        private string _timeZoneId;
        /// <summary>
        /// Re-entry guard for every tap handler, the popup and Next; each path that sets it true
        /// clears it again when it finishes.
        /// </summary>
        private bool _userTapped;
        private List<AppointmentAddOnItemModel> _appointmentAddOnItemModelListSource;
        private List<AppointmentProductOptionsItemModel> _appointmentProductOptionsItemModelList;
        internal List<BaseXamarinApp.Model.AppointmentAddOnItemModel> selectedAppointmentsAddOnsModelList;
        /// <summary>
        /// Product add-ons confirmed in the options popup, at most one entry per AddonId.
        /// </summary>
        internal List<AppointmentProductOptionsItemModel> listProductOptionAddon = new List<AppointmentProductOptionsItemModel>();
        /// <summary>
        /// Copied from the list page; while it is above zero, Next shows an alert instead of moving
        /// on, and the select paths set it to 0.
        /// </summary>
        private int atleastOneAddonRequired;
        private BaseXamarinApp.Model.AppointmentAddOnItemModel objAppointmentAddOnItemModel;

        /// <summary>
        /// maximumallowedpersonsModels and maxallowSelected are kept only when the models are not
        /// null, and both are passed on unchanged to the next page.
        /// </summary>
        public AppointmentAddOnListPage(IAppointmentBusiness appointmentBusiness, ICartBusiness cartBusiness, IEnumerable<AppointmentAddOnItemModel> appointmentAddOnItemModelList, string locationId, string timeZoneId, string resourceId, AppointmentItemModel serviceSelectedItem, List<MaximumallowedpersonsModel> maximumallowedpersonsModels = null, string maxallowSelected=null)
        {
            try
            {
                _appointmentBusiness = appointmentBusiness;
                // Registered before InitializeComponent, so the static reference exists even if a
                // later step throws.
                objAppointmentAddOnListPage = this;
                _cartBusiness = cartBusiness;
                _locationId = locationId;
                _resourceId = resourceId;
                _selectedAppoinmentItemModel = serviceSelectedItem;
                _timeZoneId = timeZoneId;
                if (maximumallowedpersonsModels != null)
                {
                    _maximumallowedpersonsModel = maximumallowedpersonsModels;
                    _maxallowSelected = maxallowSelected;
                }
                InitializeComponent();
                AppointmentAddonLoader.IsRunning = true;
                _appointmentAddOnItemList = appointmentAddOnItemModelList;
                // Materialized once so the search can filter the items without enumerating the
                // caller's sequence again.
                _appointmentAddOnItemModelList = _appointmentAddOnItemList.ToList();
                if (_appointmentAddOnItemList.Count() == 0)
                {
                    noRecordsMessage.IsVisible = true;
                }
                else
                {
                    if (_appointmentAddOnItemList.ToList().Where(w => w.IsSelected).Count() > 0)
                    {
                        foreach (var selectedAppointmentAddOnsModel in  _appointmentAddOnItemList.ToList().Where(w => w.IsSelected).ToList())
                        {
                            // Select is lazy, so the ToList is what actually runs the assignment;
                            // without it no IsSelected flag would be written.
                            appointmentAddOnItemModelList.Where(w => w.Id == selectedAppointmentAddOnsModel.Id).Select(w => w.IsSelected = true).ToList();

                         }

                        _appointmentAddOnItemList = appointmentAddOnItemModelList.ToList();


                    }


                    noRecordsMessage.IsVisible = false;
                }
                // A fresh list is assigned because the ListView refreshes when ItemsSource
                // changes, not when a flag on an item changes.
                AddOnList.ItemsSource = _appointmentAddOnItemList.ToList();
                AppointmentAddonLoader.IsRunning = false;
                // Reads the static list page, so that page must already have been created before
                // this one.
                atleastOneAddonRequired = AppointmentListPage.objAppointmentListPage.atleastOneAddonRequired;
                if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
                {
                    bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
                }
            }
            catch (Exception ex)
            {
            }
        }

        protected override void OnAppearing()
        {
            // Clears the guard each time the page comes back into view, for example after the
            // options popup or the next page, so taps are accepted again.
            _userTapped = false;
        }
        /// <summary>
        /// Pull-to-refresh reload, which runs only while the provider page's static instance exists
        /// and uses its _serviceId.
        /// </summary>
        private async void GetDataHandler()
        {
            try
            {
                if (AppointmentProviderListPage.objAppointmentProviderListPage != null)
                {
                    string urlpath = "&serviceId=" + AppointmentProviderListPage.objAppointmentProviderListPage._serviceId.ToString();
                    // The account name and API key come from the application properties and are
                    // passed with the service id as a query fragment, such as "&serviceId=12".
                    _appointmentAddOnItemModelListSource = (await _appointmentBusiness.GetAppointmentAddOnList(Application.Current.Properties["CustomerName"].ToString(), Application.Current.Properties["apiKey"].ToString(), urlpath)).ToList();
                    if (_appointmentAddOnItemModelListSource.Count() == 0)
                    {
                        noRecordsMessage.IsVisible = true;
                    }
                    else
                    {
                        noRecordsMessage.IsVisible = false;
                    }
                    // The refreshed list becomes the list that the toggle handlers and the search
                    // work from.
                    _appointmentAddOnItemList = _appointmentAddOnItemModelListSource;
                    _appointmentAddOnItemModelList = _appointmentAddOnItemModelListSource;
                    AddOnList.ItemsSource = _appointmentAddOnItemModelListSource;
                    AppointmentAddonLoader.IsRunning = false;
                    // Stops the pull-to-refresh spinner once the new items are bound.
                    AddOnList.IsRefreshing = false;
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Loads the options of one product add-on and opens the popup only when at least one
        /// option comes back; with none, nothing opens and the item stays unselected.
        /// </summary>
        private async void GetDataHandler(string productId)
        {
            try
            {
                 // The callers set the guard before calling here, and ShowAddOnsPopup returns at
                 // once while it is set, so it must be cleared first.
                 _userTapped = false;
                _appointmentProductOptionsItemModelList = new List<AppointmentProductOptionsItemModel>();
                string urlpath = "&productId=" + productId;
                _appointmentProductOptionsItemModelList = (await _appointmentBusiness.GetAppointmentProductOptionsList(Application.Current.Properties["CustomerName"].ToString(), Application.Current.Properties["apiKey"].ToString(), urlpath)).ToList();
                 if (_appointmentProductOptionsItemModelList.Count > 0)
                {

                    ShowAddOnsPopup(AddonProductItemId,AddonName);
               }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Tapping a row toggles that add-on; the not-selected case splits into products, which go
        /// through the options popup, and services, which are switched on here.
        /// </summary>
        private void AddOnList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try{
                if (_userTapped)
                    return;
                if (e.SelectedItem != null) {
                    _userTapped = true;
                    AppointmentAddOnItemModel selectedItem = e.SelectedItem as AppointmentAddOnItemModel;


                    
                    // Clearing the selection lets the same row be tapped again; the null-item
                    // event that this raises is ignored by the check above.
                    AddOnList.SelectedItem = null;
                    if (!selectedItem.IsSelected){
                        atleastOneAddonRequired = 0;
                        if (selectedItem.AddonType == "product")
                        {
                            AddonProductItemId = selectedItem.AddonItemId;
                            AddonName = selectedItem.AddonName;
                            productAddonPrice = selectedItem.AddonPrice;
                            productImage = selectedItem.Image;
                            AddonProductType = selectedItem.AddonType;
                          // The product is not marked selected here; that happens in
                          // CallbackMethod once the popup is confirmed, and the guard stays set
                          // until the options request resets it.
                          GetDataHandler(selectedItem.AddonItemId);
                        }
                        else
                        {
                            serviceAddonPrice = selectedItem.AddonPrice;
                            AddonType = selectedItem.AddonType;
                            serviceImage = selectedItem.Image;

                            // For the matching item this writes !false, which is true, because
                            // selectedItem is still unselected when the expression runs.
                            _appointmentAddOnItemList.Where(w => w.Id == selectedItem.Id).Select(c => c.IsSelected = !selectedItem.IsSelected).ToList();
                            AddOnList.ItemsSource = _appointmentAddOnItemList.ToList();
                            // isSlected holds only the state of the item last touched.
                            isSlected = selectedItem.IsSelected;
                            if (isSlected)
                            {
                                AddonServiceItemId = selectedItem.AddonItemId;
                            }
                            else
                            {
                                AddonServiceItemId = "0";
                            }
                            _userTapped = false;
                        }


                    }
                    else{
                      

                        serviceAddonPrice = selectedItem.AddonPrice;
                        AddonType = selectedItem.AddonType;
                        serviceImage = selectedItem.Image;
                        _appointmentAddOnItemList.Where(w => w.Id == selectedItem.Id).Select(c => c.IsSelected = !selectedItem.IsSelected).ToList();
                        AddOnList.ItemsSource = _appointmentAddOnItemList.ToList();

                        AddonServiceItemId = selectedItem.AddonItemId;
                        isSlected = selectedItem.IsSelected;
                        // Clearing an add-on puts back the list page's requirement value, which
                        // may block Next again.
                        atleastOneAddonRequired = AppointmentListPage.objAppointmentListPage.atleastOneAddonRequired;
                        if (isSlected)
                        {
                            AddonServiceItemId = selectedItem.AddonItemId;
                        }
                        else
                        {
                            AddonServiceItemId = "0";
                        }
                        _userTapped = false;
                    }


                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// The itemId and AddonName passed in are the product values stored by the tap handler, and
        /// the popup's CallbackEvent routes its result to CallbackMethod.
        /// </summary>
        private async void ShowAddOnsPopup(string itemId,string AddonName)
        {
            if (_userTapped)
                return;
            try
            {
                  if(_appointmentProductOptionsItemModelList != null && _appointmentProductOptionsItemModelList.Count > 0)
                {
                    _userTapped = true;
                    AppointmentsAddOnsPopup _appointmentAddOnsPopup = new AppointmentsAddOnsPopup(App.Resolve<IProductBusiness>(), _appointmentProductOptionsItemModelList, itemId, AddonName);
                    _appointmentAddOnsPopup.CallbackEvent += (object sender, bool isPopupdone) => { CallbackMethod(sender, isPopupdone); };
                    await PopupNavigation.Instance.PushAsync(_appointmentAddOnsPopup);
                    // The guard is cleared when the push completes, not when the popup closes.
                    _userTapped = false;
                }
                  else
                  {
                    await DisplayAlert("Notification", "No Options/Quantity for this Product.", "OK");
                }

            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Runs when the options popup reports; isPopupdone false leaves the list and the stored
        /// options unchanged.
        /// </summary>
        private void CallbackMethod(object sender, bool isPopupdone)
        {
            AppointmentsAddOnsPopup popupcode;
            try
            {
 
                if (isPopupdone){
                    popupcode = (AppointmentsAddOnsPopup)sender;
                    // Matched by AddonItemId, not Id, and flips the flag; the popup only opens for
                    // an unselected product, so this turns it on and stores the chosen quantity
                    // text.
                    _appointmentAddOnItemList.Where(w => w.AddonItemId == popupcode._itemId).ToList().ForEach(c => {
                        c.IsSelected = !c.IsSelected;
                        c.Quantity = popupcode.selectedQty;
                        isSlected = c.IsSelected;
                    });
                     AddOnList.ItemsSource = _appointmentAddOnItemList.ToList();
               
                   var AddonProductModel = new AppointmentProductOptionsItemModel();
                      // The label prefix is swapped for a space, so "Quantity: 2" becomes " 2",
                      // while the list item keeps the full text.
                      AddonProductModel.Quantity = AppointmentsAddOnsPopup.objAppointmentsAddOnsPopup.selectedQty.Replace("Quantity: "," ");
                   AddonProductModel.Size = AppointmentsAddOnsPopup.objAppointmentsAddOnsPopup.addonSize;
                   AddonProductModel.Color = AppointmentsAddOnsPopup.objAppointmentsAddOnsPopup.addonColor;
                   AddonProductModel.Sample = AppointmentsAddOnsPopup.objAppointmentsAddOnsPopup.addonSample;
                   AddonProductModel.InventoryId = AppointmentsAddOnsPopup.objAppointmentsAddOnsPopup.addonInventoryId;
                   // Price, name, id and image come from the fields stored when the product was
                   // tapped, not from the popup.
                   AddonProductModel.AddonPrice = productAddonPrice;
                   AddonProductModel.AddonName = AddonName;
                   AddonProductModel.ShippingOption = 1;
                   AddonProductModel.AddonId = AddonProductItemId;
                   AddonProductModel.Image = productImage;
                   AddonProductModel.Surcharge = AppointmentsAddOnsPopup.objAppointmentsAddOnsPopup.surCharge;
                   // Each confirmation replaces any earlier entry for the same product.
                   listProductOptionAddon.RemoveAll(p => p.AddonId == AddonProductModel.AddonId);
                   if (isSlected)
                       listProductOptionAddon.Add(AddonProductModel);

                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// The check image can only clear a selection: for a product that is not selected it opens
        /// the options flow, and every service path writes IsSelected = false, which leaves
        /// AddonServiceItemId at "0".
        /// </summary>
        private void checkBtn_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (_userTapped)
                    return;
                // The tapped image's BindingContext is the row's add-on item.
                AppointmentAddOnItemModel selectedItem = (AppointmentAddOnItemModel)((Image)sender).BindingContext;
                if (!selectedItem.IsSelected)
                {
                    _userTapped = true;
                    atleastOneAddonRequired = 0;
                    if (selectedItem.AddonType == "product")
                    {
                        AddonProductItemId = selectedItem.AddonItemId;
                        AddonName = selectedItem.AddonName;
                        productAddonPrice = selectedItem.AddonPrice;
                        productImage = selectedItem.Image;
                        AddonProductType = selectedItem.AddonType;

                        // The options request clears the guard itself before it opens the popup.
                        GetDataHandler(selectedItem.AddonItemId);
                    }
                    else
                    {
                        _appointmentAddOnItemList.Where(w => w.Id == selectedItem.Id).Select(w => w.IsSelected = false).ToList();
                        AddOnList.ItemsSource = _appointmentAddOnItemList.ToList();

                        AddonServiceItemId = selectedItem.AddonItemId;
                        isSlected = selectedItem.IsSelected;
                        serviceAddonPrice = selectedItem.AddonPrice;
                        AddonType = selectedItem.AddonType;
                        serviceImage = selectedItem.Image;
                        if (isSlected)
                        {
                            AddonServiceItemId = selectedItem.AddonItemId;
                        }
                        else
                        {
                            AddonServiceItemId = "0";
                        }
                        _userTapped = false;
                    }

                }
                else
                {
                    _appointmentAddOnItemList.Where(w => w.Id == selectedItem.Id).Select(w => w.IsSelected = false).ToList();
                    AddOnList.ItemsSource = _appointmentAddOnItemList.ToList();

                    AddonServiceItemId = selectedItem.AddonItemId;
                    isSlected = selectedItem.IsSelected;
                    serviceAddonPrice = selectedItem.AddonPrice;
                    AddonType = selectedItem.AddonType;
                    // Clearing an add-on brings back the list page's requirement.
                    atleastOneAddonRequired = AppointmentListPage.objAppointmentListPage.atleastOneAddonRequired;
                    if (isSlected)
                    {
                        AddonServiceItemId = selectedItem.AddonItemId;
                    }
                    else
                    {
                        AddonServiceItemId = "0";
                    }
                    _userTapped = false;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// The add image can only set a selection: for a product that is not selected it opens the
        /// options flow, and every service path writes IsSelected = true.
        /// </summary>
        private void addBtn_Clicked(object sender, EventArgs e)
        {
            try
            {
                Image button = (Image)sender;
                if (_userTapped)
                    return;
                AppointmentAddOnItemModel selectedItem = (AppointmentAddOnItemModel)((Image)sender).BindingContext;
                if (!selectedItem.IsSelected)
                {
                    _userTapped = true;
                    atleastOneAddonRequired = 0;
                    if (selectedItem.AddonType == "product")
                    {
                        AddonProductItemId = selectedItem.AddonItemId;
                        AddonName = selectedItem.AddonName;
                        productAddonPrice = selectedItem.AddonPrice;
                        productImage = selectedItem.Image;
                        AddonProductType = selectedItem.AddonType;

                        GetDataHandler(selectedItem.AddonItemId);
                    }
                    else
                    {
                        _appointmentAddOnItemList.Where(w => w.Id == selectedItem.Id).Select(w => w.IsSelected = true).ToList();
                        AddOnList.ItemsSource = _appointmentAddOnItemList.ToList();

                        AddonServiceItemId = selectedItem.AddonItemId;
                        isSlected = selectedItem.IsSelected;
                        serviceAddonPrice = selectedItem.AddonPrice;
                        AddonType = selectedItem.AddonType;
                        serviceImage = selectedItem.Image;
                        if (isSlected)
                        {
                            AddonServiceItemId = selectedItem.AddonItemId;
                        }
                        else
                        {
                            AddonServiceItemId = "0";
                        }
                       
                    }
                      // Cleared at once even on the product path, because GetDataHandler returns
                      // to here at its first await, before the options arrive.
                      _userTapped = false;
                }
                else
                {
                    // An item that is already selected stays selected; only the stored fields and
                    // the requirement value are refreshed.
                    _appointmentAddOnItemList.Where(w => w.Id == selectedItem.Id).Select(w => w.IsSelected = true).ToList();
                    AddOnList.ItemsSource = _appointmentAddOnItemList.ToList();

                    AddonServiceItemId = selectedItem.AddonItemId;
                    isSlected = selectedItem.IsSelected;
                    serviceAddonPrice = selectedItem.AddonPrice;
                    AddonType = selectedItem.AddonType;
                    serviceImage = selectedItem.Image;
                    atleastOneAddonRequired = AppointmentListPage.objAppointmentListPage.atleastOneAddonRequired;
                    if (isSlected)
                    {
                        AddonServiceItemId = selectedItem.AddonItemId;
                    }
                    else
                    {
                        AddonServiceItemId = "0";
                    }
                    _userTapped = false;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Both the search button and each text change re-filter with the current text.
        /// </summary>
        void SearchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            string searchText = ((SearchBar)sender).Text;
            BindFilterResultstoAddOnList(searchText);
        }

        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            string searchText = ((SearchBar)sender).Text;
            BindFilterResultstoAddOnList(searchText);
        }

        /// <summary>
        /// Case-insensitive substring match on AddonName: "hair" matches "Hair Wash" and
        /// "HAIRSPRAY", and null or empty text shows the full unfiltered list.
        /// </summary>
        private void BindFilterResultstoAddOnList(string searchText = "")
        {
            try
            {
                List<AppointmentAddOnItemModel> filteredAppointmentList = new List<AppointmentAddOnItemModel>();
                if (!string.IsNullOrEmpty(searchText))
                {
                    foreach (var appointmentItem in _appointmentAddOnItemModelList.Where(i => i.AddonName.ToLower().Contains(searchText.ToLower())))
                    {
                        filteredAppointmentList.Add(appointmentItem);
                    }
                }
                else
                {
                    // The same list object is bound, not a copy.
                    filteredAppointmentList = _appointmentAddOnItemModelList;
                }
                AddOnList.ItemsSource = filteredAppointmentList;
                // The empty message follows the filtered result, so a search with no match shows
                // it even when add-ons exist.
                if (filteredAppointmentList.Count() == 0)
                {
                    noRecordsMessage.IsVisible = true;
                }
                else
                {
                    noRecordsMessage.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
            }
        }

        private void Button_Clicked(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Next: blocks while an add-on is still required, otherwise collects the selections into
        /// fields and opens the slot page or the purchase-number page.
        /// </summary>
        private async void TapGestureRecognizernext_TappedNext(object sender, EventArgs e)
        {
            if (_userTapped)
                return;
            try
            {
                _userTapped = true;
                if (atleastOneAddonRequired > 0)
                {
                    // The alert popup is shown and the page stays where it is; the guard is still
                    // cleared below.
                    var firstAddonPopup = new AlertMessagePopup();
                    await PopupNavigation.Instance.PushAsync(firstAddonPopup);
                }
                else
                {
                    // Add-ons are collected from every item that is currently selected, and
                    // isSlected tells the later pages whether there is any.
                    selectedAppointmentsAddOnsModelList = new List<AppointmentAddOnItemModel>();
                    isSlected = _appointmentAddOnItemList.Any(w => w.IsSelected);
                    if (isSlected)
                    {

                        objAppointmentAddOnItemModel = new AppointmentAddOnItemModel();
                        foreach (var addonItem in _appointmentAddOnItemList.Where(w => w.IsSelected).ToList())
                        {
                            // After the loop this holds the last selected item of either type, and
                            // it is the single add-on passed to the slot page.
                            objAppointmentAddOnItemModel = addonItem;
                            // Only service add-ons are copied here; product add-ons go on in
                            // listProductOptionAddon.
                            if (addonItem.AddonType == "service")
                            {
                                AppointmentAddOnItemModel serviceaddon = new AppointmentAddOnItemModel();
                                serviceaddon.Id = addonItem.Id;
                                serviceaddon.AddonType = addonItem.AddonType;
                                serviceaddon.AddonItemId = addonItem.AddonItemId;
                                serviceaddon.AddonName = addonItem.AddonName;
                                // Every service entry gets the item's own AddonPrice.
                                serviceaddon.AddonPrice = addonItem.AddonPrice;
                                serviceaddon.Image = addonItem.Image;
                                selectedAppointmentsAddOnsModelList.Add(serviceaddon);
                            }
                        }
                    }
                    // Removes product options whose add-on was cleared after the popup was
                    // confirmed, so only products still selected are carried forward.
                    listProductOptionAddon.RemoveAll(p => !_appointmentAddOnItemList.Any(w => w.IsSelected && w.AddonItemId == p.AddonId));
                    // NoSlotSelection on the chosen service decides whether the next page asks for
                    // a purchase number or for a time slot.
                    if (_selectedAppoinmentItemModel.NoSlotSelection)
                    {
                        await Navigation.PushAsync(new Appointmentpurchasenumber(App.Resolve<IAppointmentBusiness>(), App.Resolve<ICartBusiness>(), _selectedAppoinmentItemModel, _maximumallowedpersonsModel, _maxallowSelected ));
                    }
                    else
                    {
                        await Navigation.PushAsync(new AppointmentSlotListNewPage(App.Resolve<IAppointmentBusiness>(), App.Resolve<ICartBusiness>(), _selectedAppoinmentItemModel.Id.ToString(), _locationId, _timeZoneId, _resourceId, _selectedAppoinmentItemModel, objAppointmentAddOnItemModel, _maximumallowedpersonsModel, _maxallowSelected ));
                    }
                }
                // Reached after the pushed page's PushAsync completes, so the guard is clear when
                // the user comes back.
                _userTapped = false;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// The reload is async void, so its errors are caught inside GetDataHandler, not by the
        /// catch here.
        /// </summary>
        private void Handle_Refreshing(object sender, EventArgs e)
        {
            try
            {
                AppointmentAddonLoader.IsRunning = false;
                GetDataHandler();
            }
            catch (Exception ex)
            {
            }
        }
    }

}
