/*
 * Adds a booked appointment service to the customer's cart through _cartBusiness.SavetoCart,
 * together with its selected service add-ons and product add-ons, then opens the checkout popup or
 * shows a warning. Almost every input comes from static page instances filled by the booking
 * screens (service list, location item, provider, slot, add-on and review pages) and from
 * Application.Current.Properties, so those pages must already hold values. There are three modes.
 * With no slot selection, one parent entry is saved carrying a quantity. In the new booking
 * process and in the older slot process, one parent entry is saved per chosen slot. Each
 * successful parent save returns a cartId, which is set as ParentCartId on every add-on saved
 * after it, and the last recorded server message decides which warning, if any, appears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BaseXamarinApp.Model;
using BaseXamarinApp.Views.Appointment;
using Xamarin.Forms;

namespace BaseXamarinApp.Views.FamilyMember
{
    public partial class MySelfandSomeoneElse : ContentPage
    {
        /// <summary>
        /// Runs as async void, so callers cannot await it or observe its exceptions. Any exception
        /// not caught by an inner add-on try ends in the outer catch with no alert. Results surface
        /// only through the checkout popup, the values set at the end, or a DisplayAlert.
        /// </summary>
        private async void saveCartDetailsPackage()
        {
            try
            {
                // Stays "0" until a parent save succeeds. Add-ons are saved only after such a
                // success, so they always carry a cartId returned by the server rather than this
                // starting value.
                var parentCartId = "0";
                // Set true by any successful save. In the slot modes it is never reset to false by
                // a later failure. It alone decides between the checkout popup and the warnings at
                // the end.
                var isSuccess = false;
                // Holds the message of the most recent save that wrote it. The final check
                // searches this text for "DUPLICATE" or "PAYMENT".
                var responseMsg = string.Empty;
                // One CartModel serves as the parent entry. In the slot modes the same instance is
                // sent for every slot, with only the slot-specific fields overwritten before each
                // save.
                var cartModel = new CartModel();
                // Nothing happens unless a service is selected. A null serviceId skips the whole
                // method, "0" is skipped as well, and "12" proceeds. A non-numeric serviceId makes
                // Convert.ToInt32 throw into the outer catch.
                if (AppointmentListPage.objAppointmentListPage.serviceId != null && Convert.ToInt32(AppointmentListPage.objAppointmentListPage.serviceId) > 0)
                {
                    cartModel.Id = 0;
                    // Properties values are stored as objects, so they are turned into strings and
                    // parsed. A missing key throws KeyNotFoundException and a non-numeric value
                    // throws FormatException, and both end in the outer catch.
                    cartModel.CustomerId = int.Parse(Application.Current.Properties["customerId"].ToString());
                    cartModel.ItemName = AppointmentListPage.objAppointmentListPage.serviceName.ToString();
                    // The parent service and its service add-ons use the item type "appointments",
                    // while product add-ons use "product".
                    cartModel.ItemType = "appointments";
                    cartModel.ItemId = int.Parse(AppointmentListPage.objAppointmentListPage.serviceId);
                    // The location chosen on the location item page is used for the parent entry
                    // and is read again for every service add-on.
                    cartModel.LocationId = int.Parse(AppointmentListItemPage.objAppointmentListItemPage.locationId);
                    cartModel.LocationName = AppointmentListItemPage.objAppointmentListItemPage.locationName.ToString();
                    cartModel.ProviderId = int.Parse(Application.Current.Properties["ProviderId"].ToString());
                    // In the older process the resource is fixed once here and applies to all
                    // slots. In the new booking process the resource is instead set per selected
                    // slot inside the slot loop further down.
                    if (!_selectedAppoinmentItemModel.NewBookingProcess)
                    {
                        // When no slot list page instance exists, the provider chosen on the
                        // provider page becomes the resource.
                        if (AppointmentSlotListNewPage.objAppointmentSlotListNewPage == null)
                        {
                            cartModel.ResourceId = AppointmentProviderListPage.objAppointmentProviderListPage.providerId;
                            cartModel.ResourceName = AppointmentProviderListPage.objAppointmentProviderListPage.providerName.ToString();
                        }
                        else
                        {
                            // An empty resourceId on the slot page falls back to the provider
                            // page's providerId. The name on the next line falls back
                            // independently, so the id and the name can come from different pages
                            // when only one of them is empty.
                            cartModel.ResourceId = string.IsNullOrEmpty(AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceId.ToString()) == true ? AppointmentProviderListPage.objAppointmentProviderListPage.providerId : AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceId.ToString();
                            cartModel.ResourceName = string.IsNullOrEmpty(AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceName.ToString()) == true ? AppointmentProviderListPage.objAppointmentProviderListPage.providerName.ToString() : AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceName.ToString();
                        }
                    }
                    cartModel.IsService = true;
                    // The group flag is sent as the string "1" or "0", not as a bool.
                    cartModel.IsGroupOnService = AppointmentListItemPage.objAppointmentListItemPage._isGroupOn ? "1" : "0";
                    cartModel.ImageName = AppointmentListPage.objAppointmentListPage.imageUrl;
                    // memberId is parsed through its string form, so any value whose ToString
                    // yields an integer works here.
                    cartModel.MemberId = int.Parse(memberId.ToString());
                    // Additional-person pricing and options and the advance booking settings are
                    // copied unchanged from the selected appointment item. They are sent alongside
                    // _maxallowSelected, which this page holds.
                    cartModel.AdditionalPrice = _selectedAppoinmentItemModel.AdditionalPersonPrice;
                    cartModel.AdditionalPersonBeNamed = _selectedAppoinmentItemModel.AdditionalPersonBeNamed;
                    cartModel.AdditionalPersonmaxallow = _maxallowSelected;
                    cartModel.AdvanceBooking = _selectedAppoinmentItemModel.AdvanceBooking;
                    cartModel.AdvanceBookingFee = _selectedAppoinmentItemModel.AdvanceBookingFee;
                    cartModel.AdditionalPersonFromOnline = _selectedAppoinmentItemModel.AdditionalPersonFromOnline;
                    // With no slot selection, a single parent entry is saved carrying the purchase
                    // quantity. The other two modes save one entry per chosen slot, each with
                    // quantity 1.
                    if (_selectedAppoinmentItemModel.NoSlotSelection)
                    {
                        if (AppointmentListPage.objAppointmentListPage != null)
                        {
                            // A displayPrice of zero or less sends Price 0 even when serviceCost
                            // holds a value. Otherwise serviceCost is parsed through its string
                            // form, so 45.5 becomes 45.5.
                            if (AppointmentListPage.objAppointmentListPage.displayPrice > 0)
                            {
                                var price = double.Parse(AppointmentListPage.objAppointmentListPage.serviceCost.ToString());
                                cartModel.Price = price;
                                // Deposit flag: when both FullPaymentChk and InitialDepositChk are
                                // positive it is false, and when only InitialDepositChk is
                                // positive it is true. When InitialDepositChk is zero, the flag
                                // stays as CartModel set it. This runs only when a price is shown,
                                // and the slot modes never set the flag.
                                if (_selectedAppoinmentItemModel.FullPaymentChk > 0 && _selectedAppoinmentItemModel.InitialDepositChk > 0)
                                {
                                    cartModel.initialDeposit = false;
                                }
                                else if (_selectedAppoinmentItemModel.InitialDepositChk > 0)
                                {
                                    cartModel.initialDeposit = true;
                                }
                            }
                            else
                                cartModel.Price = 0;
                        }
                        else
                            cartModel.Price = 0;

                        // _appointmentsPurchase is sent as the quantity of this single parent
                        // entry.
                        cartModel.Quantity = _appointmentsPurchase;

                        // The customer name and apiKey from Properties accompany every save, and
                        // the same pair is read again for each add-on.
                        var saveCart = await _cartBusiness.SavetoCart(Application.Current.Properties["CustomerName"].ToString(),
                            Application.Current.Properties["apiKey"].ToString(), cartModel);

                        // The message is recorded even on success, so the final check always has
                        // the latest server text.
                        responseMsg = saveCart.message;
                        // Success is a trimmed, case-insensitive match on "CART ADDED", so " Cart
                        // Added " passes but "Cart added successfully" fails. A null message
                        // throws into the outer catch.
                        if (saveCart.message.Trim().ToUpper() != "CART ADDED")
                        {
                            isSuccess = false;
                        }
                        else
                        {
                            // The returned cartId becomes the parent link for every add-on saved
                            // below.
                            parentCartId = saveCart.cartId;
                            isSuccess = true;
                        }
                        //Code for Add on Service
                        if (isSuccess && AppointmentAddOnListPage.objAppointmentAddOnListPage != null)
                        {
                            //for appointment services
                            if (AppointmentAddOnListPage.objAppointmentAddOnListPage
                                .selectedAppointmentsAddOnsModelList != null &&
                                AppointmentAddOnListPage.objAppointmentAddOnListPage
                                    .selectedAppointmentsAddOnsModelList.Count > 0)
                            {
                                // Service add-ons have their own try. An exception here stops only
                                // the remaining service add-ons, while the product add-ons below
                                // are still attempted and isSuccess keeps its value.
                                try
                                {
                                    // One CartModel is created before the loop and overwritten
                                    // field by field for each add-on. Any field not assigned
                                    // inside the loop keeps whatever the previous iteration left.
                                    var cartModeAppointment = new CartModel();
                                    foreach (var objAppointmentAddOnItemModel in AppointmentAddOnListPage
                                        .objAppointmentAddOnListPage.selectedAppointmentsAddOnsModelList)
                                    {
                                        // Finds the service group whose GroupId equals this
                                        // add-on's AddonItemId, used only for its image; when none
                                        // matches, the add-on's own image is used. A non-numeric
                                        // AddonItemId throws inside the lambda and is caught by
                                        // the add-on try.
                                        var selectservice = AppointmentListPage.objAppointmentListPage._allGroups
                                            .Where(c => c.GroupId == int.Parse(objAppointmentAddOnItemModel.AddonItemId))
                                            .FirstOrDefault();
                                        // Customer and provider ids are read from Properties again
                                        // for each add-on, so a missing key stops the add-on loop
                                        // at its first item.
                                        cartModeAppointment.CustomerId =
                                            int.Parse(Application.Current.Properties["customerId"].ToString());
                                        cartModeAppointment.ProviderId =
                                            int.Parse(Application.Current.Properties["ProviderId"].ToString());
                                        cartModeAppointment.ItemName = objAppointmentAddOnItemModel.AddonName;
                                        cartModeAppointment.ItemType = "appointments";
                                        // ItemId points at the add-on's service, while addonId and
                                        // InventoryId both take the add-on record's own Id.
                                        cartModeAppointment.ItemId = int.Parse(objAppointmentAddOnItemModel.AddonItemId);
                                        cartModeAppointment.addonId = int.Parse(objAppointmentAddOnItemModel.Id);
                                        cartModeAppointment.addonId = int.Parse(objAppointmentAddOnItemModel.Id);
                                        // A service add-on's price is AddonPrice alone, with no
                                        // surcharge as for products, and its quantity is always 1.
                                        cartModeAppointment.Price = objAppointmentAddOnItemModel.AddonPrice;
                                        cartModeAppointment.Quantity = 1;
                                        // This mode has no slot loop, so SlotNameInput here
                                        // resolves to a member of the page, not to the per-slot
                                        // local used in the slot modes. The format gives
                                        // abbreviated month, two-digit day, four-digit year,
                                        // 12-hour hour, minutes and the AM/PM designator.
                                        cartModeAppointment.Slot =
                                            SlotNameInput.ToString("MMM dd yyyy hh:mm tt");
                                        cartModeAppointment.IsProduct = false;
                                        cartModeAppointment.IsClass = false;
                                        cartModeAppointment.IsService = true;
                                        cartModeAppointment.IsAddOn = true;
                                        cartModeAppointment.InventoryId = int.Parse(objAppointmentAddOnItemModel.Id);
                                        cartModeAppointment.LocationId =
                                            int.Parse(AppointmentListItemPage.objAppointmentListItemPage.locationId);
                                        cartModeAppointment.LocationName =
                                            AppointmentListItemPage.objAppointmentListItemPage.locationName.ToString();
                                        // Unlike the parent entry, this first checks whether the
                                        // slot page exists. It falls back to the provider page's
                                        // id and name when the slot page is missing or its value
                                        // is empty.
                                        cartModeAppointment.ResourceId =
                                            AppointmentSlotListNewPage.objAppointmentSlotListNewPage == null || string.IsNullOrEmpty(AppointmentSlotListNewPage
                                                .objAppointmentSlotListNewPage.resourceId.ToString()) == true
                                                ? AppointmentProviderListPage.objAppointmentProviderListPage.providerId
                                                : AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceId
                                                    .ToString();
                                        cartModeAppointment.ResourceName =
                                            AppointmentSlotListNewPage.objAppointmentSlotListNewPage == null || string.IsNullOrEmpty(AppointmentSlotListNewPage
                                                .objAppointmentSlotListNewPage.resourceName.ToString()) == true
                                                ? AppointmentProviderListPage.objAppointmentProviderListPage.providerName
                                                    .ToString()
                                                : AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceName
                                                    .ToString();
                                        if (selectservice != null)
                                        {
                                            cartModeAppointment.ImageName = selectservice.Image;
                                        }
                                        else
                                        {
                                            cartModeAppointment.ImageName = objAppointmentAddOnItemModel.Image;
                                        }

                                        // ParentCartId ties each add-on to the parent entry saved
                                        // above.
                                        cartModeAppointment.ParentCartId = parentCartId;
                                        var saveAoCart = await _cartBusiness.SavetoCart(Application.Current.Properties["CustomerName"].ToString(),
                                                Application.Current.Properties["apiKey"].ToString(), cartModeAppointment);
                                        responseMsg = saveAoCart.message;
                                        // The first add-on the server does not report as added
                                        // ends this loop, and later service add-ons are not sent.
                                        // isSuccess stays true because the parent was added, so
                                        // the checkout popup still opens.
                                        if (saveAoCart.message.Trim().ToUpper() != "CART ADDED")
                                        {
                                            break;
                                        }

                                        isSuccess = true;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    var msg = ex.Message;
                                }
                            }

                            // code for Appointment product
                            if (AppointmentAddOnListPage.objAppointmentAddOnListPage.listProductOptionAddon != null &&
                                AppointmentAddOnListPage.objAppointmentAddOnListPage.listProductOptionAddon.Count > 0)
                            {
                                // Product add-ons have a separate try, so an exception among them
                                // leaves the service add-ons already saved in place.
                                try
                                {
                                    // One CartModel is reused for every product, as with service
                                    // add-ons, with Id reset to 0 on each pass.
                                    var cartModeProduct = new CartModel();
                                    foreach (var objAppointmentAddOnItemModel in AppointmentAddOnListPage
                                        .objAppointmentAddOnListPage.listProductOptionAddon)
                                    {
                                        cartModeProduct.Id = 0;
                                        cartModeProduct.CustomerId =
                                            int.Parse(Application.Current.Properties["customerId"].ToString());
                                        cartModeProduct.ProviderId =
                                            int.Parse(Application.Current.Properties["ProviderId"].ToString());
                                        cartModeProduct.ItemName = objAppointmentAddOnItemModel.AddonName;
                                        cartModeProduct.ItemType = "product";
                                        cartModeProduct.ItemId = int.Parse(objAppointmentAddOnItemModel.AddonId);
                                        // The unit price adds the surcharge to the add-on price,
                                        // so 20 + 2.5 gives 22.5. DeliveryPrice is always sent as
                                        // 0.
                                        cartModeProduct.Price = objAppointmentAddOnItemModel.AddonPrice +
                                                                objAppointmentAddOnItemModel.Surcharge;
                                        cartModeProduct.DeliveryPrice = 0;
                                        // Quantity is held as a string on the add-on and parsed
                                        // here. A non-numeric value throws and stops the remaining
                                        // products.
                                        cartModeProduct.Quantity = int.Parse(objAppointmentAddOnItemModel.Quantity);
                                        cartModeProduct.IsProduct = true;
                                        cartModeProduct.IsClass = false;
                                        cartModeProduct.IsService = false;
                                        cartModeProduct.IsAddOn = true;
                                        // Products take InventoryId from the add-on's own
                                        // InventoryId, whereas service add-ons reuse their record
                                        // Id.
                                        cartModeProduct.InventoryId = int.Parse(objAppointmentAddOnItemModel.InventoryId);
                                        cartModeProduct.ImageName = objAppointmentAddOnItemModel.Image;
                                        // The shipping flag is reset to "0" on each pass before
                                        // the check below, so a "1" from a previous product does
                                        // not carry over.
                                        cartModeProduct.IsShippingProductsAvaialble = "0";
                                        cartModeProduct.ParentCartId = parentCartId;
                                        // Home delivery, ship-to-address and point-of-pickup set
                                        // the shipping flag to "1"; any other ShippingOption
                                        // leaves it at "0".
                                        if (objAppointmentAddOnItemModel.ShippingOption == (int)ShippingTypeEnum.HOME_DELIVERY || objAppointmentAddOnItemModel.ShippingOption == (int)ShippingTypeEnum.SHIP_TO_ADDRESS || objAppointmentAddOnItemModel.ShippingOption == (int)ShippingTypeEnum.POINT_OF_PICKUP)
                                        {
                                            cartModeProduct.IsShippingProductsAvaialble = "1";
                                        }

                                        // When the review page exists, the first address marked
                                        // DefaultShipping is attached, or null if no address is
                                        // marked. Without the review page no address is set here.
                                        if (AppointmentReviewPage.objAppointmentReviewPage != null)
                                        {
                                            cartModeProduct.AddressDetailsModel = AppointmentReviewPage.objAppointmentReviewPage._addressDetailsModelList.Where(x => x.DefaultShipping == true).FirstOrDefault();
                                        }

                                        var saveAoCart = await _cartBusiness.SavetoCart(Application.Current.Properties["CustomerName"].ToString(),
                                            Application.Current.Properties["apiKey"].ToString(), cartModeProduct);
                                        {
                                            responseMsg = saveAoCart.message;
                                            // A product the server does not report as added ends
                                            // the product loop. isSuccess is already true from the
                                            // parent save.
                                            if (saveAoCart.message.Trim().ToUpper() != "CART ADDED")
                                            {
                                                break;
                                            }

                                            isSuccess = true;
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    var msg = ex.Message;
                                }
                            }
                        }
                    }
                    else
                    {
                        // In the slot modes the price follows the same displayPrice rule as above,
                        // but the deposit flag is not touched and every slot entry is sent with
                        // quantity 1.
                        if (AppointmentListPage.objAppointmentListPage != null)
                        {
                            if (AppointmentListPage.objAppointmentListPage.displayPrice > 0)
                            {
                                cartModel.Price = double.Parse(AppointmentListPage.objAppointmentListPage.serviceCost.ToString());
                            }
                            else
                                cartModel.Price = 0;
                        }
                        else
                            cartModel.Price = 0;

                        cartModel.Quantity = 1;

                        // The new booking process reads slots from the provider slots page, each
                        // slot carrying its own resource. The older process reads a distinct list
                        // of slot strings from the slot list page and keeps the resource chosen
                        // earlier.
                        if (_selectedAppoinmentItemModel.NewBookingProcess)
                        {
                            // Saves one parent entry per selected slot, reusing cartModel. With no
                            // selected slots nothing is saved, isSuccess stays false and
                            // responseMsg stays empty, so neither the popup nor any alert appears.
                            for (int i = 0; i < AppointmentProviderSlotsListPage.objAppointmentProviderSlotsListPage.objuserSelectedSlots.Count; i++)
                            {
                                // Each slot string holds two date-times joined by "$": the first
                                // becomes the displayed Slot and the second becomes APISlotName. A
                                // string without "$" yields one part, so slotParts[1] throws
                                // ArgumentOutOfRangeException into the outer catch and the
                                // remaining slots are not saved.
                                List<string> slotParts = AppointmentProviderSlotsListPage.objAppointmentProviderSlotsListPage.objuserSelectedSlots[i].SelectedDateSlot.ToString().Split("$").ToList();
                                // Convert.ToDateTime parses using the current culture, so the slot
                                // strings must match its date format. Both values are then
                                // reformatted with the same pattern used for add-ons.
                                var SlotName = Convert.ToDateTime(slotParts[0]);
                                cartModel.Slot = SlotName.ToString("MMM dd yyyy hh:mm tt");
                                var SlotNameInput = Convert.ToDateTime(slotParts[1]);
                                cartModel.APISlotName = SlotNameInput.ToString("MMM dd yyyy hh:mm tt");

                                // The time zone name comes from the provider slots page and is the
                                // same for every slot.
                                cartModel.TimeZoneName = AppointmentProviderSlotsListPage.objAppointmentProviderSlotsListPage._timeZoneName;
                                // Resource id and name come from the slot itself, so slots with
                                // different resources produce entries with different resources.
                                cartModel.ResourceId = AppointmentProviderSlotsListPage.objAppointmentProviderSlotsListPage.objuserSelectedSlots[i].ResourceId;
                                cartModel.ResourceName = AppointmentProviderSlotsListPage.objAppointmentProviderSlotsListPage.objuserSelectedSlots[i].ResourceName.ToString();

                                // When the list is non-empty, additional people are attached to
                                // every slot entry. When it is null or empty,
                                // AdditionalAppointments is left as it was.
                                if (myAdditionalPeopleList != null && myAdditionalPeopleList.Count > 0)
                                {
                                    cartModel.AdditionalAppointments = myAdditionalPeopleList;
                                }

                                var saveCart = await _cartBusiness.SavetoCart(Application.Current.Properties["CustomerName"].ToString(),
                                    Application.Current.Properties["apiKey"].ToString(), cartModel);

                                responseMsg = saveCart.message;
                                // A failed parent save ends the slot loop, so later slots and
                                // their add-ons are not sent, while slots saved earlier stay and
                                // keep isSuccess true. For example, with three slots where the
                                // second reports a duplicate, slot one and its add-ons are added,
                                // the loop stops, and the checkout popup opens instead of the
                                // duplicate warning.
                                if (saveCart.message.Trim().ToUpper() != "CART ADDED")
                                {
                                    break;
                                }

                                // Each successful slot replaces parentCartId, so the add-ons saved
                                // in this pass link to this slot's entry.
                                parentCartId = saveCart.cartId;
                                isSuccess = true;
                                //Code for Add on Service
                                if (isSuccess && AppointmentAddOnListPage.objAppointmentAddOnListPage != null)
                                {
                                    //for appointment services
                                    if (AppointmentAddOnListPage.objAppointmentAddOnListPage
                                        .selectedAppointmentsAddOnsModelList != null &&
                                        AppointmentAddOnListPage.objAppointmentAddOnListPage
                                            .selectedAppointmentsAddOnsModelList.Count > 0)
                                    {
                                        try
                                        {
                                            // A new add-on model is created for each slot, and
                                            // then reused across that slot's add-ons.
                                            var cartModeAppointment = new CartModel();
                                            foreach (var objAppointmentAddOnItemModel in AppointmentAddOnListPage.objAppointmentAddOnListPage.selectedAppointmentsAddOnsModelList)
                                            {
                                                var selectservice = AppointmentListPage.objAppointmentListPage._allGroups
                                                   .Where(c => c.GroupId == int.Parse(objAppointmentAddOnItemModel.AddonItemId))
                                                   .FirstOrDefault();
                                                cartModeAppointment.CustomerId =
                                                    int.Parse(Application.Current.Properties["customerId"].ToString());
                                                cartModeAppointment.ProviderId =
                                                    int.Parse(Application.Current.Properties["ProviderId"].ToString());
                                                cartModeAppointment.ItemName = objAppointmentAddOnItemModel.AddonName;
                                                cartModeAppointment.ItemType = "appointments";
                                                cartModeAppointment.ItemId = int.Parse(objAppointmentAddOnItemModel.AddonItemId);
                                                cartModeAppointment.addonId = int.Parse(objAppointmentAddOnItemModel.Id);
                                                cartModeAppointment.Price = objAppointmentAddOnItemModel.AddonPrice;
                                                cartModeAppointment.Quantity = 1;
                                                // Here SlotNameInput is the local parsed from the
                                                // second part of this slot's string. Each add-on
                                                // therefore carries the API slot time of its own
                                                // slot, not the displayed time.
                                                cartModeAppointment.Slot =
                                                    SlotNameInput.ToString("MMM dd yyyy hh:mm tt");
                                                cartModeAppointment.IsProduct = false;
                                                cartModeAppointment.IsClass = false;
                                                cartModeAppointment.IsService = true;
                                                cartModeAppointment.IsAddOn = true;
                                                cartModeAppointment.InventoryId = int.Parse(objAppointmentAddOnItemModel.Id);
                                                cartModeAppointment.LocationId =
                                                    int.Parse(AppointmentListItemPage.objAppointmentListItemPage.locationId);
                                                cartModeAppointment.LocationName =
                                                    AppointmentListItemPage.objAppointmentListItemPage.locationName.ToString();
                                                // Add-on resource comes from the provider slots
                                                // page's own resourceId and resourceName, not from
                                                // the selected slot used for the parent entry in
                                                // this pass.
                                                cartModeAppointment.ResourceId = AppointmentProviderSlotsListPage
                                                    .objAppointmentProviderSlotsListPage.resourceId.ToString();
                                                cartModeAppointment.ResourceName = AppointmentProviderSlotsListPage
                                                    .objAppointmentProviderSlotsListPage.resourceName.ToString();
                                                if (selectservice != null)
                                                {
                                                    cartModeAppointment.ImageName = selectservice.Image;
                                                }
                                                else
                                                {
                                                    cartModeAppointment.ImageName = objAppointmentAddOnItemModel.Image;
                                                }

                                                cartModeAppointment.ParentCartId = parentCartId;
                                                var saveAoCart = await _cartBusiness.SavetoCart(Application.Current.Properties["CustomerName"].ToString(),
                                                    Application.Current.Properties["apiKey"].ToString(), cartModeAppointment);

                                                // responseMsg takes the parent save's message here,
                                                // while the break check below reads the add-on's own
                                                // message.
                                                responseMsg = saveCart.message;
                                                if (saveAoCart.message.Trim().ToUpper() != "CART ADDED")
                                                {
                                                    // A failed service add-on stops only this slot's
                                                    // remaining service add-ons. Its product add-ons and
                                                    // the next slot still proceed.
                                                    break;
                                                }

                                                isSuccess = true;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            var msg = ex.Message;
                                        }
                                    }

                                    // code for Appointment product
                                    if (AppointmentAddOnListPage.objAppointmentAddOnListPage.listProductOptionAddon != null && AppointmentAddOnListPage.objAppointmentAddOnListPage.listProductOptionAddon.Count > 0)
                                    {
                                        try
                                        {
                                            var cartModeProduct = new CartModel();
                                            // All selected products are added again for every
                                            // slot, each time linked to that slot's parent entry.
                                            // Two slots with one product give two product entries.
                                            foreach (var objAppointmentAddOnItemModel in AppointmentAddOnListPage.objAppointmentAddOnListPage.listProductOptionAddon)
                                            {
                                                cartModeProduct.Id = 0;
                                                cartModeProduct.CustomerId =
                                                    int.Parse(Application.Current.Properties["customerId"].ToString());
                                                cartModeProduct.ProviderId =
                                                    int.Parse(Application.Current.Properties["ProviderId"].ToString());
                                                cartModeProduct.ItemName = objAppointmentAddOnItemModel.AddonName;
                                                cartModeProduct.ItemType = "product";
                                                cartModeProduct.ItemId = int.Parse(objAppointmentAddOnItemModel.AddonId);
                                                cartModeProduct.Price = objAppointmentAddOnItemModel.AddonPrice +
                                                                        objAppointmentAddOnItemModel.Surcharge;
                                                cartModeProduct.DeliveryPrice = 0;
                                                cartModeProduct.Quantity = int.Parse(objAppointmentAddOnItemModel.Quantity);
                                                cartModeProduct.IsProduct = true;
                                                cartModeProduct.IsClass = false;
                                                cartModeProduct.IsService = false;
                                                cartModeProduct.IsAddOn = true;
                                                cartModeProduct.InventoryId = int.Parse(objAppointmentAddOnItemModel.InventoryId);
                                                cartModeProduct.ImageName = objAppointmentAddOnItemModel.Image;
                                                cartModeProduct.IsShippingProductsAvaialble = "0";
                                                cartModeProduct.ParentCartId = parentCartId;
                                                if (objAppointmentAddOnItemModel.ShippingOption == (int)ShippingTypeEnum.HOME_DELIVERY || objAppointmentAddOnItemModel.ShippingOption == (int)ShippingTypeEnum.SHIP_TO_ADDRESS || objAppointmentAddOnItemModel.ShippingOption == (int)ShippingTypeEnum.POINT_OF_PICKUP)
                                                {
                                                    cartModeProduct.IsShippingProductsAvaialble = "1";
                                                }
                                                if (AppointmentReviewPage.objAppointmentReviewPage != null)
                                                {
                                                    cartModeProduct.AddressDetailsModel = AppointmentReviewPage.objAppointmentReviewPage._addressDetailsModelList.Where(x => x.DefaultShipping == true).FirstOrDefault();
                                                }
                                                var saveAoCart = await _cartBusiness.SavetoCart(Application.Current.Properties["CustomerName"].ToString(),
                                                    Application.Current.Properties["apiKey"].ToString(), cartModeProduct);

                                                responseMsg = saveCart.message;
                                                // A failed product ends only this slot's product
                                                // loop, and the next slot is still tried.
                                                if (saveAoCart.message.Trim().ToUpper() != "CART ADDED")
                                                {
                                                    break;
                                                }

                                                isSuccess = true;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            var msg = ex.Message;
                                        }
                                    }
                                }
                            }

                        }
                        else
                        {
                            // The older process iterates the distinct slot strings of the slot
                            // list page. Resource id and name were set before the loop and stay
                            // the same for every slot.
                            for (int i = 0; i < AppointmentSlotListNewPage.objAppointmentSlotListNewPage.distinct.Count; i++)
                            {
                                // Uses the same "$" split as the new process, and a missing second
                                // part throws into the outer catch.
                                List<string> slotParts = AppointmentSlotListNewPage.objAppointmentSlotListNewPage.distinct[i].ToString().Split("$").ToList();
                                var SlotName = Convert.ToDateTime(slotParts[0]);
                                cartModel.Slot = SlotName.ToString("MMM dd yyyy hh:mm tt");
                                var SlotNameInput = Convert.ToDateTime(slotParts[1]);
                                cartModel.APISlotName = SlotNameInput.ToString("MMM dd yyyy hh:mm tt");

                                // In this mode the time zone name comes from the slot list page.
                                cartModel.TimeZoneName = AppointmentSlotListNewPage.objAppointmentSlotListNewPage.timeZoneName;

                                // Additional people are attached under the same rule as in the new
                                // process.
                                if (myAdditionalPeopleList != null && myAdditionalPeopleList.Count > 0)
                                {
                                    cartModel.AdditionalAppointments = myAdditionalPeopleList;
                                }

                                // The same cartModel is sent for each distinct slot, with only
                                // Slot, APISlotName and TimeZoneName changed.
                                var saveCart = await _cartBusiness.SavetoCart(Application.Current.Properties["CustomerName"].ToString(),
                                    Application.Current.Properties["apiKey"].ToString(), cartModel);

                                responseMsg = saveCart.message;
                                // Follows the same stop rule as the new process: a failed slot
                                // ends the loop, and earlier successes still count.
                                if (saveCart.message.Trim().ToUpper() != "CART ADDED")
                                {
                                    break;
                                }

                                // Each success replaces parentCartId with this slot's cartId for
                                // the add-ons that follow.
                                parentCartId = saveCart.cartId;
                                isSuccess = true;
                                //Code for Add on Service
                                if (isSuccess && AppointmentAddOnListPage.objAppointmentAddOnListPage != null)
                                {
                                    //for appointment services
                                    if (AppointmentAddOnListPage.objAppointmentAddOnListPage
                                        .selectedAppointmentsAddOnsModelList != null &&
                                        AppointmentAddOnListPage.objAppointmentAddOnListPage
                                            .selectedAppointmentsAddOnsModelList.Count > 0)
                                    {
                                        try
                                        {
                                            // Created once per slot and reused across that slot's
                                            // service add-ons.
                                            var cartModeAppointment = new CartModel();
                                            foreach (var objAppointmentAddOnItemModel in AppointmentAddOnListPage.objAppointmentAddOnListPage.selectedAppointmentsAddOnsModelList)
                                            {
                                                var selectservice = AppointmentListPage.objAppointmentListPage._allGroups
                                                   .Where(c => c.GroupId == int.Parse(objAppointmentAddOnItemModel.AddonItemId))
                                                   .FirstOrDefault();
                                                cartModeAppointment.CustomerId =
                                                    int.Parse(Application.Current.Properties["customerId"].ToString());
                                                cartModeAppointment.ProviderId =
                                                    int.Parse(Application.Current.Properties["ProviderId"].ToString());
                                                cartModeAppointment.ItemName = objAppointmentAddOnItemModel.AddonName;
                                                cartModeAppointment.ItemType = "appointments";
                                                cartModeAppointment.ItemId = int.Parse(objAppointmentAddOnItemModel.AddonItemId);
                                                cartModeAppointment.addonId = int.Parse(objAppointmentAddOnItemModel.Id);
                                                cartModeAppointment.Price = objAppointmentAddOnItemModel.AddonPrice;
                                                cartModeAppointment.Quantity = 1;
                                                // SlotNameInput is the local from this slot's second
                                                // part, giving each add-on the API slot time of its
                                                // slot.
                                                cartModeAppointment.Slot =
                                                    SlotNameInput.ToString("MMM dd yyyy hh:mm tt");
                                                cartModeAppointment.IsProduct = false;
                                                cartModeAppointment.IsClass = false;
                                                cartModeAppointment.IsService = true;
                                                cartModeAppointment.IsAddOn = true;
                                                cartModeAppointment.InventoryId = int.Parse(objAppointmentAddOnItemModel.Id);
                                                cartModeAppointment.LocationId =
                                                    int.Parse(AppointmentListItemPage.objAppointmentListItemPage.locationId);
                                                cartModeAppointment.LocationName =
                                                    AppointmentListItemPage.objAppointmentListItemPage.locationName.ToString();
                                                // Falls back to the provider page when the slot
                                                // page's resource id is empty, the same choice made
                                                // for the parent entry before the loop.
                                                cartModeAppointment.ResourceId = string.IsNullOrEmpty(AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceId.ToString()) == true ? AppointmentProviderListPage.objAppointmentProviderListPage.providerId : AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceId
                                                    .ToString();

                                                cartModeAppointment.ResourceName = string.IsNullOrEmpty(AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceName.ToString()) == true ? AppointmentProviderListPage.objAppointmentProviderListPage.providerName.ToString() : AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceName.ToString();
                                                if (selectservice != null)
                                                {
                                                    cartModeAppointment.ImageName = selectservice.Image;
                                                }
                                                else
                                                {
                                                    cartModeAppointment.ImageName = objAppointmentAddOnItemModel.Image;
                                                }

                                                cartModeAppointment.ParentCartId = parentCartId;
                                                var saveAoCart = await _cartBusiness.SavetoCart(Application.Current.Properties["CustomerName"].ToString(),
                                                    Application.Current.Properties["apiKey"].ToString(), cartModeAppointment);

                                                // As in the new process, responseMsg here takes the
                                                // parent's message.
                                                responseMsg = saveCart.message;
                                                if (saveAoCart.message.Trim().ToUpper() != "CART ADDED")
                                                {
                                                    break;
                                                }

                                                isSuccess = true;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            var msg = ex.Message;
                                        }
                                    }

                                    // code for Appointment product
                                    if (AppointmentAddOnListPage.objAppointmentAddOnListPage.listProductOptionAddon != null && AppointmentAddOnListPage.objAppointmentAddOnListPage.listProductOptionAddon.Count > 0)
                                    {
                                        try
                                        {
                                            var cartModeProduct = new CartModel();
                                            foreach (var objAppointmentAddOnItemModel in AppointmentAddOnListPage.objAppointmentAddOnListPage.listProductOptionAddon)
                                            {
                                                cartModeProduct.Id = 0;
                                                cartModeProduct.CustomerId =
                                                    int.Parse(Application.Current.Properties["customerId"].ToString());
                                                cartModeProduct.ProviderId =
                                                    int.Parse(Application.Current.Properties["ProviderId"].ToString());
                                                cartModeProduct.ItemName = objAppointmentAddOnItemModel.AddonName;
                                                cartModeProduct.ItemType = "product";
                                                cartModeProduct.ItemId = int.Parse(objAppointmentAddOnItemModel.AddonId);
                                                // Price and surcharge pass through ToString and
                                                // double.Parse before being added. Under a culture
                                                // that parses its own output, 20 and 2.5 still give
                                                // 22.5.
                                                cartModeProduct.Price = double.Parse(objAppointmentAddOnItemModel.AddonPrice.ToString()) +
                                                                        double.Parse(objAppointmentAddOnItemModel.Surcharge.ToString());
                                                cartModeProduct.DeliveryPrice = 0;
                                                cartModeProduct.Quantity = int.Parse(objAppointmentAddOnItemModel.Quantity);
                                                cartModeProduct.IsProduct = true;
                                                cartModeProduct.IsClass = false;
                                                cartModeProduct.IsService = false;
                                                cartModeProduct.IsAddOn = true;
                                                cartModeProduct.InventoryId = int.Parse(objAppointmentAddOnItemModel.InventoryId);
                                                cartModeProduct.ImageName = objAppointmentAddOnItemModel.Image;
                                                cartModeProduct.IsShippingProductsAvaialble = "0";
                                                cartModeProduct.ParentCartId = parentCartId;
                                                if (objAppointmentAddOnItemModel.ShippingOption == (int)ShippingTypeEnum.HOME_DELIVERY || objAppointmentAddOnItemModel.ShippingOption == (int)ShippingTypeEnum.SHIP_TO_ADDRESS || objAppointmentAddOnItemModel.ShippingOption == (int)ShippingTypeEnum.POINT_OF_PICKUP)
                                                {
                                                    cartModeProduct.IsShippingProductsAvaialble = "1";
                                                }
                                                if (AppointmentReviewPage.objAppointmentReviewPage != null)
                                                {
                                                    cartModeProduct.AddressDetailsModel = AppointmentReviewPage.objAppointmentReviewPage._addressDetailsModelList.Where(x => x.DefaultShipping == true).FirstOrDefault();
                                                }
                                                var saveAoCart = await _cartBusiness.SavetoCart(Application.Current.Properties["CustomerName"].ToString(),
                                                    Application.Current.Properties["apiKey"].ToString(), cartModeProduct);

                                                responseMsg = saveCart.message;
                                                // A failed product ends only this slot's product
                                                // loop, and the next slot is still tried.
                                                if (saveAoCart.message.Trim().ToUpper() != "CART ADDED")
                                                {
                                                    break;
                                                }

                                                isSuccess = true;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            var msg = ex.Message;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Any success, including a partial one, opens the checkout popup, sets the
                    // IsCountDownTimerStart flag and sets backButton.
                    if (isSuccess)
                    {
                        ShowCheckOutPopup();
                        // Properties holds this flag as the string "True", not a bool, so code
                        // reading the key must compare it as text.
                        Application.Current.Properties["IsCountDownTimerStart"] = "True";
                        backButton = true;
                    }
                    else
                    {
                        // Only two failure kinds get a message. Text containing "DUPLICATE" shows
                        // the duplicate warning, and otherwise text containing "PAYMENT" shows the
                        // payment-type warning. Any other failure message, or an empty one, ends
                        // without feedback, and a message containing both words shows only the
                        // duplicate warning.
                        if (responseMsg.ToUpper().Contains("DUPLICATE"))
                        {
                            // DisplayAlert is awaited, so the method completes only after the user
                            // dismisses the alert.
                            await DisplayAlert("Warning", "Same record already there in cart for same service.", "OK");
                        }
                        else if (responseMsg.ToUpper().Contains("PAYMENT"))
                        {
                            await DisplayAlert("Warning", "You cannot have two different payment types (Full, Installment or Recurring) in the same cart for checkout", "OK");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Missing pages, missing Properties keys or unparsable values end here with no
                // alert and no checkout popup. Saves made before the exception are not undone
                // here.
                var msg = ex.Message;
            }
        }
    }
}
