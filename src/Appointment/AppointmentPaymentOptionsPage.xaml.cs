/*
 * Lists the payment options for one appointment service and, when the user taps one, writes the
 * appointment and its selected add-ons to the cart through ICartBusiness. OnAppearing and
 * pull-to-refresh load the options. The ItemSelected handler stores the chosen option's text and
 * price in Option and Price, and saveCartDetails then builds CartModel objects from those fields,
 * the constructor arguments and the static instances of earlier booking pages (service list,
 * location, provider, slot, person, add-on and review pages). Most of those instances are read
 * without a null check, so the earlier steps of the booking flow must have created them; a missing
 * one ends in the generic error popup from the catch block. A successful save opens a checkout
 * popup whose callback navigates onward, and from then on this page swallows the hardware back
 * button.
 */
using BaseXamarinApp.Model;
using BaseXamarinApp.Views.PopUp;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Appointment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppointmentPaymentOptionsPage : ContentPage
    {
        /// <summary>
        /// Loads the payment options for the service; only GetServicePaymentOptionList calls it.
        /// </summary>
        private readonly Business.IAppointmentBusiness _appointmentBusiness;
        /// <summary>
        /// Every SavetoCart call in saveCartDetails goes through this, for the main item and for
        /// each add-on.
        /// </summary>
        private readonly Business.ICartBusiness _cartBusiness;
        /// <summary>
        /// Turned into a list after each load, so the selection handler can walk it again without
        /// another fetch.
        /// </summary>
        private IEnumerable<AppointmentPaymentOptionModel> _appointmentPaymentOptionModelList;
        public AppointmentItemModel _appointmentItemModel;
        /// <summary>
        /// Copied from Application.Current.Properties in the constructor; _username and _apiKey go
        /// with each payment-option request.
        /// </summary>
        public string _username;
        public string _apiKey;
        /// <summary>
        /// Service id read from AppointmentListPage's static instance and sent as the serviceId
        /// query value on each load.
        /// </summary>
        private string _serviceId;
        public string _customerId;
        public string _providerId;
        /// <summary>
        /// Guest people passed in by the caller; they are attached to each slot's cart item only
        /// when the list is non-null and non-empty.
        /// </summary>
        private List<AppointmentGuestPersonItemModel> _myAdditionalPeopleList;
        /// <summary>
        /// Number of appointments bought when no slot is chosen. It stays 0 if the constructor got
        /// no value, and then the multiplied price and the quantity in the no-slot path are both
        /// zero.
        /// </summary>
        private int _appointmentsPurchase = 0;
        /// <summary>
        /// Supplies NewBookingProcess, NoSlotSelection and the additional-person and
        /// advance-booking values. saveCartDetails reads it without a null check, so a page created
        /// without serviceSelectedItem fails there and shows the generic error popup.
        /// </summary>
        private AppointmentItemModel _selectedAppoinmentItemModel;
        /// <summary>
        /// Option and Price hold the last tapped payment option. A Price of 0 makes saveCartDetails
        /// fall back to the service cost, and an Option of exactly "Initial Deposit" sets
        /// initialDeposit on the main item.
        /// </summary>
        private string Option = "";
        private decimal Price = 0;
        /// <summary>
        /// Set when a selection starts and cleared in the finally block of saveCartDetails, so taps
        /// made during a cart save are ignored.
        /// </summary>
        private bool _userTapped;
        /// <summary>
        /// Date read from the second '$' part of the current slot string; the appointment add-ons
        /// saved after each slot copy it into their Slot field.
        /// </summary>
        private DateTime SlotNameInput;
        /// <summary>
        /// Becomes true after a successful cart save and makes OnBackButtonPressed consume the back
        /// button.
        /// </summary>
        private bool backButton;

        /// <summary>
        /// Stores the services and booking data, then reads the shared ids. appointmentsPurchase is
        /// parsed with Int32.Parse, so a non-numeric string throws here, while null leaves the
        /// count at 0.
        /// </summary>
        public AppointmentPaymentOptionsPage(Business.IAppointmentBusiness appointmentBusiness, Business.ICartBusiness cartBusiness, AppointmentItemModel serviceSelectedItem = null, string appointmentsPurchase = null, List<AppointmentGuestPersonItemModel> myAdditionalPeopleList = null)
        {
            _cartBusiness = cartBusiness;
            _myAdditionalPeopleList = myAdditionalPeopleList;
            _selectedAppoinmentItemModel = serviceSelectedItem;
            if (appointmentsPurchase != null)
            {
                _appointmentsPurchase = Int32.Parse(appointmentsPurchase);
            }
            // Must run before bgImage is used below, because the XAML-named fields are only
            // assigned by InitializeComponent.
            InitializeComponent();
            _appointmentBusiness = appointmentBusiness;
            // Needs AppointmentListPage to have been created earlier in the flow, so that its
            // static objAppointmentListPage is set.
            _serviceId = AppointmentListPage.objAppointmentListPage.serviceId.ToString();
            // These four keys must exist in Application.Current.Properties. The indexer throws on
            // a missing key, which is why the optional background image key is checked with
            // ContainsKey first.
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            _providerId = Application.Current.Properties["ProviderId"].ToString();
            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
            }
        }

        /// <summary>
        /// Reloads the options each time the page appears, not only the first time it is shown.
        /// </summary>
        protected override void OnAppearing()
        {
            GetServicePaymentOptionList(_serviceId);
        }

        /// <summary>
        /// Shows the loader, fetches the options for the service and binds them. Because this is
        /// async void, its exceptions are not handed back to the caller, so the try block in
        /// Handle_Refreshing only covers the part that runs before the first await.
        /// </summary>
        private async void GetServicePaymentOptionList(string serviceId)
        {
            // Both IsRunning and IsVisible are switched, so the spinner shows for the load and
            // hides again at the end.
            PaymentOptionListLoader.IsRunning = true;
            PaymentOptionListLoader.IsVisible = true;

            string otherQueryParams = "&serviceId=" + serviceId;

            // Overwrites the previous list on every load.
            _appointmentPaymentOptionModelList = await _appointmentBusiness.GetAppointmentPaymentOptions(_username, _apiKey, otherQueryParams);
            // ToList runs the enumeration once, so the Count below and the ListView binding share
            // one list.
            _appointmentPaymentOptionModelList = _appointmentPaymentOptionModelList.ToList();
            // An empty result shows noRecordsMessage; any other count hides it again after an
            // earlier empty load.
            if (_appointmentPaymentOptionModelList.Count() == 0)
            {
                noRecordsMessage.IsVisible = true;
            }
            else
            {
                noRecordsMessage.IsVisible = false;
            }

            // Bound even when empty, so rows from an earlier load are cleared.
            PaymentOptionList.ItemsSource = _appointmentPaymentOptionModelList;
            PaymentOptionListLoader.IsRunning = false;
            PaymentOptionListLoader.IsVisible = false;
            // Ends the pull-to-refresh spinner started by Handle_Refreshing; when the load came
            // from OnAppearing it has no visible effect.
            PaymentOptionList.IsRefreshing = false;
           
        }
        
        /// <summary>
        /// Handles a tap on a payment option: marks it selected, stores its Option text and Price,
        /// then starts the cart save without awaiting it.
        /// </summary>
        private void PaymentOptionList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {

            // _userTapped blocks re-entry while a selection is handled. saveCartDetails is async
            // void and is not awaited, so it clears the flag itself when the cart work finishes.
            if (_userTapped == true)
                return;
            // SelectedItem is null when the selection is cleared; that case neither locks the
            // handler nor saves anything.
            if (e.SelectedItem != null)
            {
                _userTapped = true;
                var objAppointmentPaymentOptionModel = e.SelectedItem as AppointmentPaymentOptionModel;

                var appointmentViewModelItems = _appointmentPaymentOptionModelList
                    .Where(c => c.IsSelected = true)
                    .Select(c => c.IsSelected = false)
                    .ToList();

                // Marks the tapped option; the Option and Price read below are what the cart code
                // uses.
                objAppointmentPaymentOptionModel.IsSelected = true;
                // Option is copied as text. Besides the deposit check, it goes into PaymentOption
                // on the main item and on every appointment add-on.
                Option = objAppointmentPaymentOptionModel.Option.ToString();
                Price = objAppointmentPaymentOptionModel.Price;
                // Not awaited: this handler returns at once, and _userTapped stays set until
                // saveCartDetails reaches its finally block.
                saveCartDetails();
            }
        }

        /// <summary>
        /// Builds the main appointment CartModel and saves it, then saves the appointment add-ons
        /// and product add-ons linked to it, and reports the outcome. The path depends on
        /// NoSlotSelection: without slots, one item is saved with a quantity; with slots, one item
        /// is saved per chosen slot and that slot's add-ons follow it. A reply counts as a success
        /// only when its message, trimmed and upper-cased, equals "CART ADDED".
        /// </summary>
        private async void saveCartDetails()
        {
            try
            {
                // Stays "0" in the no-slot path. In the slot paths it takes the cartId of the
                // latest saved slot item, so that slot's add-ons point to it.
                string parentCartId = "0";
                bool isSuccess = false;
                // Holds the reply of the last SavetoCart call; the failure branch at the end
                // matches its popups against this text.
                string message = string.Empty;
                CartModel objCartModel = new CartModel();
                // With no positive service id nothing is saved and no popup appears, and finally
                // still clears _userTapped. A non-numeric id makes Convert.ToInt32 throw into the
                // catch block.
                if (AppointmentListPage.objAppointmentListPage.serviceId != null && Convert.ToInt32(AppointmentListPage.objAppointmentListPage.serviceId) > 0)
                {
                    // Id is 0 for the main item, and the slot loops send this same model again
                    // with only the slot fields changed.
                    objCartModel.Id = 0;
                    objCartModel.CustomerId = Int32.Parse(Application.Current.Properties["customerId"].ToString());
                    objCartModel.ItemName = AppointmentListPage.objAppointmentListPage.serviceName.ToString();
                    objCartModel.ItemType = "appointments";
                    // ItemId is the service id from the list page, the same value checked just
                    // above.
                    objCartModel.ItemId = Int32.Parse(AppointmentListPage.objAppointmentListPage.serviceId);
                    objCartModel.PaymentOption = Option;
                    // Location id and name come from AppointmentListItemPage's static instance and
                    // are reused for every appointment add-on.
                    objCartModel.LocationId = Int32.Parse(AppointmentListItemPage.objAppointmentListItemPage.locationId);
                    objCartModel.LocationName = AppointmentListItemPage.objAppointmentListItemPage.locationName.ToString();
                    objCartModel.ProviderId = Int32.Parse(Application.Current.Properties["ProviderId"].ToString());
                    // In the new booking process the resource comes from each selected slot
                    // further down, so it is only filled here for the older flow.
                    if (!_selectedAppoinmentItemModel.NewBookingProcess)
                    {

                        // Without a slot page the provider chosen on the provider list page is
                        // used; with one, its resource id and name are used unless they are empty,
                        // in which case the provider's values fill in.
                        if (AppointmentSlotListNewPage.objAppointmentSlotListNewPage == null)
                        {
                            objCartModel.ResourceId = AppointmentProviderListPage.objAppointmentProviderListPage.providerId;
                            objCartModel.ResourceName = AppointmentProviderListPage.objAppointmentProviderListPage.providerName.ToString();
                        }
                        else
                        {
                            objCartModel.ResourceId = (string.IsNullOrEmpty(AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceId.ToString())) ? AppointmentProviderListPage.objAppointmentProviderListPage.providerId : AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceId.ToString();
                            objCartModel.ResourceName = (string.IsNullOrEmpty(AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceName?.ToString()) ? AppointmentProviderListPage.objAppointmentProviderListPage.providerName.ToString() : AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceName.ToString());
                        }

                    }

                    objCartModel.IsService = true;
                    // Sent as the string "1" or "0", not as a bool.
                    objCartModel.IsGroupOnService = AppointmentListItemPage.objAppointmentListItemPage._isGroupOn == true ? "1" : "0";
                    objCartModel.ImageName = AppointmentListPage.objAppointmentListPage.imageUrl;
                    // Additional-person and advance-booking settings are copied straight from the
                    // service item given to the constructor.
                    objCartModel.AdditionalPrice = _selectedAppoinmentItemModel.AdditionalPersonPrice;
                    objCartModel.AdditionalPersonBeNamed = _selectedAppoinmentItemModel.AdditionalPersonBeNamed;
                    // The person page is optional; without it AdditionalPersonmaxallow keeps the
                    // CartModel default.
                    if (AppointmentPersonListPage.objAppointmentPersonListPage != null)
                        objCartModel.AdditionalPersonmaxallow = AppointmentPersonListPage.objAppointmentPersonListPage._maxallowSelected;
                    objCartModel.AdditionalPersonFromOnline = _selectedAppoinmentItemModel.AdditionalPersonFromOnline;


                    objCartModel.AdvanceBooking = _selectedAppoinmentItemModel.AdvanceBooking;
                    objCartModel.AdvanceBookingFee = _selectedAppoinmentItemModel.AdvanceBookingFee;

                    // No-slot path: one cart item carries _appointmentsPurchase as its quantity,
                    // and no parent cart id is taken from the reply.
                    if (_selectedAppoinmentItemModel.NoSlotSelection)
                    {
                        // Price is only set when the service list shows a price above zero;
                        // otherwise the item is saved at 0 whatever option was chosen.
                        if (AppointmentListPage.objAppointmentListPage != null && AppointmentListPage.objAppointmentListPage.displayPrice > 0)
                        {
                            if (Price > 0)
                            {
                                // Only the option price is multiplied by the purchase count; for
                                // example a Price of 25.50 with 3 appointments gives 76.5. The
                                // serviceCost fallback below is used unmultiplied.
                                double prc = double.Parse(Price.ToString()) * _appointmentsPurchase;
                                objCartModel.Price = prc;

                                // initialDeposit is true only for the exact text "Initial
                                // Deposit"; any other text, including a different letter case,
                                // gives false.
                                if (Option == "Initial Deposit")
                                {
                                    objCartModel.initialDeposit = true;
                                }
                                else
                                {
                                    objCartModel.initialDeposit = false;
                                }
                            }

                            else
                            {
                                // Used when the chosen option has no price of its own: the service
                                // cost from the list page, parsed from its string form.
                                double prc = double.Parse(AppointmentListPage.objAppointmentListPage.serviceCost.ToString());
                                objCartModel.Price = prc;

                                if (Option == "Initial Deposit")
                                {
                                    objCartModel.initialDeposit = true;
                                }
                                else
                                {
                                    objCartModel.initialDeposit = false;
                                }
                            }
                          
                        }
                        else
                        {
                            // initialDeposit is not set in this case, so it keeps the CartModel
                            // default.
                            objCartModel.Price = 0;
                        }
                        // MemberId comes from the person page when it exists. The id is parsed
                        // from its string form, so a non-numeric value throws into the catch
                        // block.
                        if (AppointmentPersonListPage.objAppointmentPersonListPage != null)
                        {
                            objCartModel.MemberId = Int32.Parse(AppointmentPersonListPage.objAppointmentPersonListPage.memberId.ToString());
                        }
                        else
                        {
                            objCartModel.MemberId = 0;
                        }
                        // Quantity carries the purchase count, while Price was already multiplied
                        // by it when an option price was set.
                        objCartModel.Quantity = _appointmentsPurchase;
                        // The main item is saved before any add-on, and add-ons are only tried
                        // when this reply is a success.
                        var saveCartResponseModel = await _cartBusiness.SavetoCart(Application.Current.Properties["CustomerName"].ToString(),
                                               Application.Current.Properties["apiKey"].ToString(), objCartModel);
                        message = saveCartResponseModel.message;

                        // The comparison ignores case and surrounding spaces, so " cart added "
                        // also counts. A null message makes Trim throw into the catch block.
                        if (saveCartResponseModel.message.Trim().ToUpper() != "CART ADDED")
                        {

                            isSuccess = false;
                        }

                        else
                        {
                            isSuccess = true;

                        }
                        // The add-on page is optional; without it only the main item is saved.
                        if (isSuccess && AppointmentAddOnListPage.objAppointmentAddOnListPage != null)
                        {
                            if (AppointmentAddOnListPage.objAppointmentAddOnListPage.selectedAppointmentsAddOnsModelList != null && AppointmentAddOnListPage.objAppointmentAddOnListPage.selectedAppointmentsAddOnsModelList.Count > 0)
                            {

                                // One CartModel is reused for every add-on, so each pass
                                // overwrites the fields it sets and keeps any it does not set.
                                CartModel cartmodel = new CartModel();
                                foreach (var objAppointmentAddOnItemModel in AppointmentAddOnListPage.objAppointmentAddOnListPage.selectedAppointmentsAddOnsModelList)
                                {


                                    // Finds the appointment group whose GroupId equals the
                                    // add-on's item id, only to pick an image; when none matches,
                                    // the add-on's own image is used.
                                    AppointmentGroupModel objAppointmentGroupModel = AppointmentListPage.objAppointmentListPage._allGroups.Where(c => c.GroupId == Int32.Parse(objAppointmentAddOnItemModel.AddonItemId)).FirstOrDefault();

                                    cartmodel.CustomerId = Int32.Parse(Application.Current.Properties["customerId"].ToString());
                                    cartmodel.ProviderId = Int32.Parse(Application.Current.Properties["ProviderId"].ToString());
                                    cartmodel.ItemName = objAppointmentAddOnItemModel.AddonName;
                                    cartmodel.ItemType = "appointments";
                                    // ItemId takes the add-on's item id, while addonId and
                                    // InventoryId both take the add-on's Id; both strings must be
                                    // numeric.
                                    cartmodel.ItemId = Int32.Parse(objAppointmentAddOnItemModel.AddonItemId);
                                    cartmodel.addonId = Int32.Parse(objAppointmentAddOnItemModel.Id);
                                    cartmodel.Price = objAppointmentAddOnItemModel.AddonPrice;
                                    cartmodel.Quantity = 1;
                                    cartmodel.Slot = SlotNameInput.ToString("MMM dd yyyy hh:mm tt");
                                    cartmodel.IsProduct = false;
                                    cartmodel.IsClass = false;
                                    cartmodel.IsService = true;
                                    cartmodel.IsAddOn = true;
                                    cartmodel.InventoryId = Int32.Parse(objAppointmentAddOnItemModel.Id);
                                    cartmodel.PaymentOption = Option;
                                    cartmodel.LocationId = Int32.Parse(AppointmentListItemPage.objAppointmentListItemPage.locationId);
                                    cartmodel.LocationName = AppointmentListItemPage.objAppointmentListItemPage.locationName.ToString();
                                    // The resource falls back to the provider list page when there
                                    // is no slot page or its resource id is empty, the same rule
                                    // the main item used.
                                    cartmodel.ResourceId = AppointmentSlotListNewPage.objAppointmentSlotListNewPage == null || string.IsNullOrEmpty(AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceId.ToString()) ? AppointmentProviderListPage.objAppointmentProviderListPage.providerId : AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceId.ToString();
                                    cartmodel.ResourceName = AppointmentSlotListNewPage.objAppointmentSlotListNewPage == null || string.IsNullOrEmpty(AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceName?.ToString()) ? AppointmentProviderListPage.objAppointmentProviderListPage.providerName.ToString() : AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceName.ToString();

                                    if (objAppointmentGroupModel != null)
                                        cartmodel.ImageName = objAppointmentGroupModel.Image;
                                    else
                                        cartmodel.ImageName = objAppointmentAddOnItemModel.Image;
                                    // Here parentCartId is still "0", because this path never
                                    // reads cartId from the reply.
                                    cartmodel.ParentCartId = parentCartId;
                                    var rs = await _cartBusiness.SavetoCart(Application.Current.Properties["CustomerName"].ToString(),
                                                                     Application.Current.Properties["apiKey"].ToString(), cartmodel);


                                    message = rs.message;

                                    // A failed add-on stops the remaining add-ons and the product
                                    // add-ons after this loop, and marks the result as failed.
                                    if (rs.message.Trim().ToUpper() != "CART ADDED")
                                    {
                                        isSuccess = false;
                                        break;
                                    }
                                    else
                                    {
                                        isSuccess = true;
                                    }

                                }
                            }
                            // Product add-ons are saved only when every appointment add-on
                            // succeeded, or when there were none and the main item succeeded.
                            if (isSuccess && AppointmentAddOnListPage.objAppointmentAddOnListPage.listProductOptionAddon.Count > 0)
                            {
                                CartModel cartModel = new CartModel();
                                foreach (var objAppointmentProductListPage in AppointmentAddOnListPage.objAppointmentAddOnListPage.listProductOptionAddon)
                                {

                                    // Id is reset on each pass of the reused model.
                                    cartModel.Id = 0;
                                    cartModel.CustomerId = Int32.Parse(Application.Current.Properties["customerId"].ToString());
                                    cartModel.ProviderId = Int32.Parse(Application.Current.Properties["ProviderId"].ToString());
                                    cartModel.ItemName = objAppointmentProductListPage.AddonName;
                                    cartModel.ItemType = "product";
                                    cartModel.ItemId = Int32.Parse(objAppointmentProductListPage.AddonId);
                                    // Cart price is the add-on price plus its surcharge; for
                                    // example 10 plus 2 gives 12. DeliveryPrice is sent as 0.
                                    cartModel.Price = objAppointmentProductListPage.AddonPrice + objAppointmentProductListPage.Surcharge;
                                    cartModel.DeliveryPrice = 0;
                                    // Quantity is held as a string on the add-on and parsed here;
                                    // a non-numeric value throws into the catch block.
                                    cartModel.Quantity = Int32.Parse(objAppointmentProductListPage.Quantity);
                                    cartModel.IsProduct = true;
                                    cartModel.IsClass = false;
                                    cartModel.IsService = false;
                                    cartModel.IsAddOn = true;
                                    cartModel.InventoryId = Int32.Parse(objAppointmentProductListPage.InventoryId);
                                    cartModel.ImageName = objAppointmentProductListPage.Image;
                                    // Reset to "0" on each pass because the model is reused;
                                    // without it, a shippable product would leave "1" set for the
                                    // next one.
                                    cartModel.IsShippingProductsAvaialble = "0";
                                    cartModel.ParentCartId = parentCartId;

                                    // Any of these three shipping types marks the product as
                                    // shippable with "1"; other types keep "0".
                                    if (objAppointmentProductListPage.ShippingOption == (int)ShippingTypeEnum.HOME_DELIVERY || objAppointmentProductListPage.ShippingOption == (int)ShippingTypeEnum.SHIP_TO_ADDRESS || objAppointmentProductListPage.ShippingOption == (int)ShippingTypeEnum.POINT_OF_PICKUP)
                                    {
                                        cartModel.IsShippingProductsAvaialble = "1";
                                    }

                                    // When the review page exists, its first address marked
                                    // DefaultShipping is attached; FirstOrDefault gives null if
                                    // none is marked.
                                    if (AppointmentReviewPage.objAppointmentReviewPage != null)
                                    {
                                        cartModel.AddressDetailsModel = AppointmentReviewPage.objAppointmentReviewPage._addressDetailsModelList.Where(x => x.DefaultShipping == true).FirstOrDefault();
                                    }

                                    var rs = await _cartBusiness.SavetoCart(Application.Current.Properties["CustomerName"].ToString(),
                                                                Application.Current.Properties["apiKey"].ToString(), cartModel);
                                    message = rs.message;

                                    if (rs.message.Trim().ToUpper() != "CART ADDED")
                                    {
                                        isSuccess = false;
                                        break;
                                    }
                                    else
                                    {
                                        isSuccess = true;
                                    }

                                }
                            }
                        }
                        
                    }
                    
                    else
                    {     

                        // Slot paths: the price is not multiplied, Quantity is 1, and one cart
                        // item is saved for each chosen slot.
                        if (AppointmentListPage.objAppointmentListPage != null && AppointmentListPage.objAppointmentListPage.displayPrice > 0)
                        {
                            if (Price > 0)
                            {
                                // The option price is used once per slot; for example two slots at
                                // 25.50 save two items of 25.50 each.
                                objCartModel.Price = double.Parse(Price.ToString());
                                
                                if (Option == "Initial Deposit")
                                {
                                    objCartModel.initialDeposit = true;
                                }
                                else
                                {
                                    objCartModel.initialDeposit = false;
                                }
                            }
                            else
                            {
                                objCartModel.Price = double.Parse(AppointmentListPage.objAppointmentListPage.serviceCost.ToString());
                                
                                if (Option == "Initial Deposit")
                                {
                                    objCartModel.initialDeposit = true;
                                }
                                else
                                {
                                    objCartModel.initialDeposit = false;
                                }
                            }
                            
                        }
                        else
                        {
                            objCartModel.Price = 0;
                        }
                        objCartModel.Quantity = 1;
                        if (AppointmentPersonListPage.objAppointmentPersonListPage != null)
                        {
                            objCartModel.MemberId = Int32.Parse(AppointmentPersonListPage.objAppointmentPersonListPage.memberId.ToString());
                        }
                        else
                        {
                            objCartModel.MemberId = 0;
                        }
                        // The new booking process takes slots and their resource from the provider
                        // slots page; the older one takes slot strings from the distinct list of
                        // the slot list page.
                        if (_selectedAppoinmentItemModel.NewBookingProcess == true)
                        {
                            // objCartModel is reused for each slot, so every save sends this
                            // slot's date and resource together with the shared price, member and
                            // service fields.
                            for (int userSlots = 0; userSlots < AppointmentProviderSlotsListPage.objAppointmentProviderSlotsListPage.objuserSelectedSlots.Count; userSlots++)
                            {
                                // Each selected slot is a string of two date parts joined by '$'.
                                // The first becomes the displayed Slot, the second becomes
                                // APISlotName and SlotNameInput. Convert.ToDateTime throws on a
                                // part it cannot read, which ends in the catch block.
                                var slot = AppointmentProviderSlotsListPage.objAppointmentProviderSlotsListPage.objuserSelectedSlots[userSlots].SelectedDateSlot.ToString().Split("$").ToList();
                                var date = Convert.ToDateTime(slot[0]);
                                objCartModel.Slot = date.ToString("MMM dd yyyy hh:mm tt");
                                SlotNameInput = Convert.ToDateTime(slot[1]);
                                objCartModel.APISlotName = SlotNameInput.ToString("MMM dd yyyy hh:mm tt");
                                objCartModel.TimeZoneName = AppointmentProviderSlotsListPage.objAppointmentProviderSlotsListPage._timeZoneName;
                                objCartModel.ResourceId = AppointmentProviderSlotsListPage.objAppointmentProviderSlotsListPage.objuserSelectedSlots[userSlots].ResourceId;
                                objCartModel.ResourceName = AppointmentProviderSlotsListPage.objAppointmentProviderSlotsListPage.objuserSelectedSlots[userSlots].ResourceName.ToString();

                                if (_myAdditionalPeopleList != null && _myAdditionalPeopleList.Count > 0)
                                {
                                    // The same guest list is attached to every slot's item.
                                    objCartModel.AdditionalAppointments = _myAdditionalPeopleList;
                                }
                                var saveCartResponseModel = await _cartBusiness.SavetoCart(Application.Current.Properties["CustomerName"].ToString(),
                                                                   Application.Current.Properties["apiKey"].ToString(), objCartModel);
                                message = saveCartResponseModel.message;
                                // A failed slot stops the remaining slots but leaves isSuccess as
                                // the previous slot left it. Earlier successful slots therefore
                                // still lead to the checkout popup, while a failure on the first
                                // slot leaves it false.
                                if (saveCartResponseModel.message.Trim().ToUpper() != "CART ADDED")
                                {
                                    break;
                                }
                                else
                                {
                                    // The reply's cartId becomes the parent id of this slot's
                                    // add-ons, so each slot's add-ons attach to their own slot
                                    // item.
                                    parentCartId = saveCartResponseModel.cartId;
                                    isSuccess = true;
                                    if (isSuccess && AppointmentAddOnListPage.objAppointmentAddOnListPage != null)
                                    {
                                        if (AppointmentAddOnListPage.objAppointmentAddOnListPage.selectedAppointmentsAddOnsModelList != null && AppointmentAddOnListPage.objAppointmentAddOnListPage.selectedAppointmentsAddOnsModelList.Count > 0)
                                        {

                                            // Created fresh for each slot, then reused for all of
                                            // that slot's appointment add-ons.
                                            CartModel cartmodel = new CartModel();
                                            foreach (var objAppointmentAddOnItemModel in AppointmentAddOnListPage.objAppointmentAddOnListPage.selectedAppointmentsAddOnsModelList)
                                            {


                                                AppointmentGroupModel objAppointmentGroupModel = AppointmentListPage.objAppointmentListPage._allGroups.Where(c => c.GroupId == Int32.Parse(objAppointmentAddOnItemModel.AddonItemId)).FirstOrDefault();

                                                cartmodel.CustomerId = Int32.Parse(Application.Current.Properties["customerId"].ToString());
                                                cartmodel.ProviderId = Int32.Parse(Application.Current.Properties["ProviderId"].ToString());
                                                cartmodel.ItemName = objAppointmentAddOnItemModel.AddonName;
                                                cartmodel.ItemType = "appointments";
                                                cartmodel.ItemId = Int32.Parse(objAppointmentAddOnItemModel.AddonItemId);
                                                cartmodel.addonId = Int32.Parse(objAppointmentAddOnItemModel.Id);
                                                cartmodel.Price = objAppointmentAddOnItemModel.AddonPrice;
                                                cartmodel.Quantity = 1;
                                                // The add-on's slot text comes from SlotNameInput,
                                                // the second part of this slot's string, not from
                                                // the first part used as the main item's Slot.
                                                cartmodel.Slot = SlotNameInput.ToString("MMM dd yyyy hh:mm tt");
                                                cartmodel.IsProduct = false;
                                                cartmodel.IsClass = false;
                                                cartmodel.IsService = true;
                                                cartmodel.IsAddOn = true;
                                                cartmodel.InventoryId = Int32.Parse(objAppointmentAddOnItemModel.Id);
                                                cartmodel.PaymentOption = Option;
                                                cartmodel.LocationId = Int32.Parse(AppointmentListItemPage.objAppointmentListItemPage.locationId);
                                                cartmodel.LocationName = AppointmentListItemPage.objAppointmentListItemPage.locationName.ToString();
                                                // Add-ons copy the resource of the slot item they
                                                // belong to.
                                                cartmodel.ResourceId = objCartModel.ResourceId;
                                                cartmodel.ResourceName = objCartModel.ResourceName;

                                                if (objAppointmentGroupModel != null)
                                                    cartmodel.ImageName = objAppointmentGroupModel.Image;
                                                else
                                                    cartmodel.ImageName = objAppointmentAddOnItemModel.Image;
                                                cartmodel.ParentCartId = parentCartId;
                                                var rs = await _cartBusiness.SavetoCart(Application.Current.Properties["CustomerName"].ToString(),
                                                                                 Application.Current.Properties["apiKey"].ToString(), cartmodel);


                                                message = rs.message;

                                                if (rs.message.Trim().ToUpper() != "CART ADDED")
                                                {
                                                    isSuccess = false;
                                                    break;
                                                }
                                                else
                                                {
                                                    isSuccess = true;
                                                }

                                            }
                                        }
                                        // If an appointment add-on failed, isSuccess is false and
                                        // this slot's product add-ons are skipped; the next slot
                                        // still runs and sets it back to true if its item saves.
                                        if (isSuccess && AppointmentAddOnListPage.objAppointmentAddOnListPage.listProductOptionAddon.Count > 0)
                                        {
                                            CartModel cartModel = new CartModel();
                                            foreach (var objAppointmentProductListPage in AppointmentAddOnListPage.objAppointmentAddOnListPage.listProductOptionAddon)
                                            {

                                                cartModel.Id = 0;
                                                cartModel.CustomerId = Int32.Parse(Application.Current.Properties["customerId"].ToString());
                                                cartModel.ProviderId = Int32.Parse(Application.Current.Properties["ProviderId"].ToString());
                                                cartModel.ItemName = objAppointmentProductListPage.AddonName;
                                                cartModel.ItemType = "product";
                                                cartModel.ItemId = Int32.Parse(objAppointmentProductListPage.AddonId);
                                                cartModel.Price = objAppointmentProductListPage.AddonPrice + objAppointmentProductListPage.Surcharge;
                                                cartModel.DeliveryPrice = 0;
                                                cartModel.Quantity = Int32.Parse(objAppointmentProductListPage.Quantity);
                                                cartModel.IsProduct = true;
                                                cartModel.IsClass = false;
                                                cartModel.IsService = false;
                                                cartModel.IsAddOn = true;
                                                cartModel.InventoryId = Int32.Parse(objAppointmentProductListPage.InventoryId);
                                                cartModel.ImageName = objAppointmentProductListPage.Image;
                                                cartModel.IsShippingProductsAvaialble = "0";
                                                cartModel.ParentCartId = parentCartId;

                                                if (objAppointmentProductListPage.ShippingOption == (int)ShippingTypeEnum.HOME_DELIVERY || objAppointmentProductListPage.ShippingOption == (int)ShippingTypeEnum.SHIP_TO_ADDRESS || objAppointmentProductListPage.ShippingOption == (int)ShippingTypeEnum.POINT_OF_PICKUP)
                                                {
                                                    cartModel.IsShippingProductsAvaialble = "1";
                                                }

                                                if (AppointmentReviewPage.objAppointmentReviewPage != null)
                                                {
                                                    // Same default-address rule as in the no-slot path:
                                                    // attached only while the review page exists, and
                                                    // null when no address is the default.
                                                    cartModel.AddressDetailsModel = AppointmentReviewPage.objAppointmentReviewPage._addressDetailsModelList.Where(x => x.DefaultShipping == true).FirstOrDefault();
                                                }

                                                var rs = await _cartBusiness.SavetoCart(Application.Current.Properties["CustomerName"].ToString(),
                                                                            Application.Current.Properties["apiKey"].ToString(), cartModel);
                                                message = rs.message;

                                                if (rs.message.Trim().ToUpper() != "CART ADDED")
                                                {
                                                    isSuccess = false;
                                                    break;
                                                }
                                                else
                                                {
                                                    isSuccess = true;
                                                }

                                            }
                                        }
                                    }

                                }
                            }
                            
                        }
                        else
                        {

                            // Older flow: each distinct slot string from the slot list page is
                            // saved as its own item, with the resource chosen near the top of this
                            // method.
                            for (int slotsNames = 0; slotsNames < AppointmentSlotListNewPage.objAppointmentSlotListNewPage.distinct.Count; slotsNames++)
                            {
                                var slot = AppointmentSlotListNewPage.objAppointmentSlotListNewPage.distinct[slotsNames].ToString().Split("$").ToList();
                                var date = Convert.ToDateTime(slot[0]);
                                objCartModel.Slot = date.ToString("MMM dd yyyy hh:mm tt");
                                SlotNameInput = Convert.ToDateTime(slot[1]);
                                objCartModel.APISlotName = SlotNameInput.ToString("MMM dd yyyy hh:mm tt");
                                // The time zone here comes from the slot list page, not from the
                                // provider slots page used in the new booking process.
                                objCartModel.TimeZoneName = AppointmentSlotListNewPage.objAppointmentSlotListNewPage.timeZoneName;
                                if (_myAdditionalPeopleList != null && _myAdditionalPeopleList.Count > 0)
                                {
                                    objCartModel.AdditionalAppointments = _myAdditionalPeopleList;
                                }
                                var saveCartResponseModel = await _cartBusiness.SavetoCart(Application.Current.Properties["CustomerName"].ToString(),
                                                                Application.Current.Properties["apiKey"].ToString(), objCartModel);
                                message = saveCartResponseModel.message;
                                if (saveCartResponseModel.message.Trim().ToUpper() != "CART ADDED")
                                {
                                    break;
                                }
                                else
                                {
                                    // As in the new booking process, this slot's cartId becomes
                                    // the parent of the add-ons saved right after it.
                                    parentCartId = saveCartResponseModel.cartId;
                                    isSuccess = true;

                                    if (isSuccess && AppointmentAddOnListPage.objAppointmentAddOnListPage != null)
                                    {
                                        if (AppointmentAddOnListPage.objAppointmentAddOnListPage.selectedAppointmentsAddOnsModelList != null && AppointmentAddOnListPage.objAppointmentAddOnListPage.selectedAppointmentsAddOnsModelList.Count > 0)
                                        {

                                            CartModel cartmodel = new CartModel();
                                            foreach (var objAppointmentAddOnItemModel in AppointmentAddOnListPage.objAppointmentAddOnListPage.selectedAppointmentsAddOnsModelList)
                                            {


                                                AppointmentGroupModel objAppointmentGroupModel = AppointmentListPage.objAppointmentListPage._allGroups.Where(c => c.GroupId == Int32.Parse(objAppointmentAddOnItemModel.AddonItemId)).FirstOrDefault();

                                                cartmodel.CustomerId = Int32.Parse(Application.Current.Properties["customerId"].ToString());
                                                cartmodel.ProviderId = Int32.Parse(Application.Current.Properties["ProviderId"].ToString());
                                                cartmodel.ItemName = objAppointmentAddOnItemModel.AddonName;
                                                cartmodel.ItemType = "appointments";
                                                cartmodel.ItemId = Int32.Parse(objAppointmentAddOnItemModel.AddonItemId);
                                                cartmodel.addonId = Int32.Parse(objAppointmentAddOnItemModel.Id);
                                                cartmodel.Price = objAppointmentAddOnItemModel.AddonPrice;
                                                cartmodel.Quantity = 1;
                                                cartmodel.Slot = SlotNameInput.ToString("MMM dd yyyy hh:mm tt");
                                                cartmodel.IsProduct = false;
                                                cartmodel.IsClass = false;
                                                cartmodel.IsService = true;
                                                cartmodel.IsAddOn = true;
                                                cartmodel.InventoryId = Int32.Parse(objAppointmentAddOnItemModel.Id);
                                                cartmodel.PaymentOption = Option;
                                                cartmodel.LocationId = Int32.Parse(AppointmentListItemPage.objAppointmentListItemPage.locationId);
                                                cartmodel.LocationName = AppointmentListItemPage.objAppointmentListItemPage.locationName.ToString();
                                                // Reads the slot page without a null check, since
                                                // this branch already relies on it for the slot
                                                // list.
                                                cartmodel.ResourceId = string.IsNullOrEmpty(AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceId.ToString()) ? AppointmentProviderListPage.objAppointmentProviderListPage.providerId : AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceId.ToString();
                                                cartmodel.ResourceName = string.IsNullOrEmpty(AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceName?.ToString()) ? AppointmentProviderListPage.objAppointmentProviderListPage.providerName.ToString() : AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceName.ToString();

                                                if (objAppointmentGroupModel != null)
                                                    cartmodel.ImageName = objAppointmentGroupModel.Image;
                                                else
                                                    cartmodel.ImageName = objAppointmentAddOnItemModel.Image;
                                                cartmodel.ParentCartId = parentCartId;
                                                var rs = await _cartBusiness.SavetoCart(Application.Current.Properties["CustomerName"].ToString(),
                                                                                 Application.Current.Properties["apiKey"].ToString(), cartmodel);


                                                message = rs.message;

                                                if (rs.message.Trim().ToUpper() != "CART ADDED")
                                                {
                                                    isSuccess = false;
                                                    break;
                                                }
                                                else
                                                {
                                                    isSuccess = true;
                                                }

                                            }
                                        }
                                        if (isSuccess && AppointmentAddOnListPage.objAppointmentAddOnListPage.listProductOptionAddon.Count > 0)
                                        {
                                            // Unlike the other two product loops, no default
                                            // shipping address is attached here.
                                            CartModel cartModel = new CartModel();
                                            foreach (var objAppointmentProductListPage in AppointmentAddOnListPage.objAppointmentAddOnListPage.listProductOptionAddon)
                                            {

                                                cartModel.Id = 0;
                                                cartModel.CustomerId = Int32.Parse(Application.Current.Properties["customerId"].ToString());
                                                cartModel.ProviderId = Int32.Parse(Application.Current.Properties["ProviderId"].ToString());
                                                cartModel.ItemName = objAppointmentProductListPage.AddonName;
                                                cartModel.ItemType = "product";
                                                cartModel.ItemId = Int32.Parse(objAppointmentProductListPage.AddonId);
                                                cartModel.Price = objAppointmentProductListPage.AddonPrice + objAppointmentProductListPage.Surcharge;
                                                cartModel.DeliveryPrice = 0;
                                                cartModel.Quantity = Int32.Parse(objAppointmentProductListPage.Quantity);
                                                cartModel.IsProduct = true;
                                                cartModel.IsClass = false;
                                                cartModel.IsService = false;
                                                cartModel.IsAddOn = true;
                                                cartModel.InventoryId = Int32.Parse(objAppointmentProductListPage.InventoryId);
                                                cartModel.ImageName = objAppointmentProductListPage.Image;
                                                cartModel.IsShippingProductsAvaialble = "0";
                                                cartModel.ParentCartId = parentCartId;

                                                if (objAppointmentProductListPage.ShippingOption == (int)ShippingTypeEnum.HOME_DELIVERY || objAppointmentProductListPage.ShippingOption == (int)ShippingTypeEnum.SHIP_TO_ADDRESS || objAppointmentProductListPage.ShippingOption == (int)ShippingTypeEnum.POINT_OF_PICKUP)
                                                {
                                                    cartModel.IsShippingProductsAvaialble = "1";
                                                }

                                                var rs = await _cartBusiness.SavetoCart(Application.Current.Properties["CustomerName"].ToString(),
                                                                            Application.Current.Properties["apiKey"].ToString(), cartModel);
                                                message = rs.message;

                                                if (rs.message.Trim().ToUpper() != "CART ADDED")
                                                {
                                                    isSuccess = false;
                                                    break;
                                                }
                                                else
                                                {
                                                    isSuccess = true;
                                                }

                                            }
                                        }
                                    }

                                }
                            }
                            
                        }
                    }
                    // isSuccess reflects the last step that ran. On success the checkout popup
                    // opens, IsCountDownTimerStart is stored as the string "True", and backButton
                    // starts consuming the hardware back button.
                    if (isSuccess)
                    {
                        ShowCheckOutPopup();
                        Application.Current.Properties["IsCountDownTimerStart"] = "True";
                        backButton = true;
                    }
                    else
                    {
                        // Only three reply texts get a popup, checked in this order, and any other
                        // failure shows nothing. A message that contains both DUPLICATE and
                        // PAYMENT shows the duplicate text.
                        if (message.ToUpper().Contains("DUPLICATE"))
                        {
                            var popup = new AlertPopup("A", "Same record already there in cart for same service.", false, 140, 100);
                            popup.Show();
                        }
                       else if (message.ToUpper().Contains("PAYMENT"))
                        {
                            var popup = new AlertPopup("A", "You cannot have two different payment types (Full, Installment or Recurring) in the same cart for checkout.", false, 140, 100);
                            popup.Show();
                        }
                        else if (message.ToUpper().Contains("GROUPON SERVICE ITEM CANNOT BE ADDED TO CART"))
                        {
                            var popup = new AlertPopup("A", "Groupon Service item can't be added to cart.", false, 140, 100);
                            popup.Show();
                        }
                    }
                }
                
            }
            catch (Exception ex)
            {
                string errorMessage = ex.Message;
                // Any exception in the save, including parse errors and missing page instances,
                // ends here with one generic popup; SavetoCart calls that already completed are
                // not undone here.
                var popup = new AlertPopup("A", "Something went wrong while adding to cart. Please try again.", false, 140, 100);
                popup.Show();
            }
            finally
            {
                // Runs on every exit, including the early one when the service id check fails, so
                // the next tap on an option is accepted.
                _userTapped = false;
            }

        }

        /// <summary>
        /// The title comes from the optional AppointmentName property, else "Appointment". The
        /// callback is attached before the push, so the popup's result reaches CallbackMethod.
        /// </summary>
        private void ShowCheckOutPopup()
        {
            var appointmentTitle = "Appointment";
            if (Application.Current.Properties.ContainsKey("AppointmentName"))
                appointmentTitle = Application.Current.Properties["AppointmentName"].ToString();

            // Uses serviceName from AppointmentListPage's static instance, so that page must still
            // be set.
            var popup = new CheckoutsuccessPopup(appointmentTitle, AppointmentListPage.objAppointmentListPage.serviceName);
            popup.CallbackEvent += (sender, isPopupdone) =>
            {
                CallbackMethod(sender, isPopupdone);
            };

            // Pushed through Rg.Plugins.Popup with animation and not awaited, so ShowCheckOutPopup
            // returns at once and the caller sets the timer flag and backButton straight away.
            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popup, true);
        }

        /// <summary>
        /// Routes after the checkout popup. Closing it without finishing, or finishing without
        /// choosing to continue shopping, opens the cart; continuing to shop opens the appointment
        /// list for provider id "2669" and the feature list for every other provider.
        /// </summary>
        private async void CallbackMethod(object sender, bool isPopupdone)
        {
            if (isPopupdone == true)
            {
                // The cast relies on the sender being the CheckoutsuccessPopup built in
                // ShowCheckOutPopup, the only place this callback is attached.
                if (((CheckoutsuccessPopup)sender)._isContinueShopping == true)
                {

                    if (_providerId == "2669")
                    {
                       
                        // The new pages are pushed on top of this one rather than replacing it.
                        await Navigation.PushAsync(new AppointmentListPage(App.Resolve<Business.IAppointmentBusiness>(), App.Resolve<Business.ICartBusiness>()));
                    }
                    else
                    {
                       await Navigation.PushAsync(new FeatureListPage(App.Resolve<Business.IFeatureListBusiness>(), App.Resolve<Business.ICartBusiness>(), false));
                    }
                }
                else
                {

                    await Navigation.PushAsync(new CartPage(App.Resolve<Business.ICartBusiness>(), null));
                }
            }
            else
            {
                await Navigation.PushAsync(new CartPage(App.Resolve<Business.ICartBusiness>(), null));
            }
        }

        /// <summary>
        /// Pull-to-refresh handler: turns the loader flag off, then reloads;
        /// GetServicePaymentOptionList switches the loader back on and ends the refresh spinner
        /// itself.
        /// </summary>
        private void Handle_Refreshing(object sender, EventArgs e)
        {
            try
            {
                PaymentOptionListLoader.IsRunning = false;
                GetServicePaymentOptionList(_serviceId);
            }
            catch (Exception ex)
            {
                string errorMessage = ex.Message;

            }
            
        }

        #region Overridden Methods
        /// <summary>
        /// Returning true tells Xamarin.Forms the press is handled, so after a successful cart save
        /// the back button no longer leaves this page; before that, returning false lets normal
        /// back navigation happen. The base call's result is ignored.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();

            if (backButton == false)
            {
                return false;
            }
            else
            {
                return true;
            }
                
        }
        #endregion
    }
}
