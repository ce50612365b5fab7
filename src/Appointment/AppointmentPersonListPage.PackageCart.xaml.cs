using BaseXamarinApp.Model;
using BaseXamarinApp.PlacesSearchBar;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Rg.Plugins.Popup.Extensions;
using SQLite;
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Appointment
{
    public partial class AppointmentPersonListPage : ContentPage
    {
        /// <summary>
        /// Builds cart entries for the selected service and posts each one through
        /// _cartBusiness.SavetoCart. Nothing happens unless serviceId parses to a positive integer.
        /// Any exception, including one from a missing Application.Current.Properties key or a
        /// failed int.Parse, ends in the outer catch, which shows an error alert.
        /// </summary>
        private async void saveCartDetailsPackage()
        {
            try
            {
                // Stays "0" until a service entry is accepted. Every add-on entry posted
                // afterwards carries this value as ParentCartId, so add-ons are only ever linked
                // to the most recently accepted service entry.
                string parentCartId = "0";
                bool _isSuccess = false;
                string responseMsg = string.Empty;
                CartModel cartSummaryModel = new CartModel();
                // Convert.ToInt32 throws on a non-numeric serviceId, and the outer catch shows the
                // error alert. A value of "0" or a negative number skips the whole method without
                // any message.
                if (AppointmentListPage.objAppointmentListPage.serviceId != null && Convert.ToInt32(AppointmentListPage.objAppointmentListPage.serviceId) > 0)
                {
                    cartSummaryModel.Id = 0;
                    cartSummaryModel.CustomerId = int.Parse(Application.Current.Properties["customerId"].ToString());
                    cartSummaryModel.ItemName = AppointmentListPage.objAppointmentListPage.serviceName.ToString();
                    cartSummaryModel.ItemType = "appointments";
                    cartSummaryModel.ItemId = int.Parse(AppointmentListPage.objAppointmentListPage.serviceId);
                    cartSummaryModel.LocationId = int.Parse(AppointmentListItemPage.objAppointmentListItemPage.locationId);
                    cartSummaryModel.LocationName = AppointmentListItemPage.objAppointmentListItemPage.locationName.ToString();
                    cartSummaryModel.ProviderId = int.Parse(Application.Current.Properties["ProviderId"].ToString());
                    // Only the older booking flow takes its resource from these pages. In the new
                    // flow, ResourceId and ResourceName are set per slot inside the loop further
                    // down.
                    if (_selectedAppoinmentItemModel.NewBookingProcess ==false)
                    {
                        // When the slot page was never opened, the provider chosen on the provider
                        // list page becomes the resource.
                        if (AppointmentSlotListNewPage.objAppointmentSlotListNewPage == null)
                        {
                            cartSummaryModel.ResourceId = AppointmentProviderListPage.objAppointmentProviderListPage.providerId;
                            cartSummaryModel.ResourceName = AppointmentProviderListPage.objAppointmentProviderListPage.providerName.ToString();
                        }
                        else
                        {
                            // The slot page's resource is preferred, and the provider list values
                            // are the fallback when it is empty. Calling ToString on resourceId
                            // throws if it is null.
                            cartSummaryModel.ResourceId = string.IsNullOrEmpty(AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceId.ToString()) ? AppointmentProviderListPage.objAppointmentProviderListPage.providerId : AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceId.ToString();
                            cartSummaryModel.ResourceName = string.IsNullOrEmpty(AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceName?.ToString()) ? AppointmentProviderListPage.objAppointmentProviderListPage.providerName.ToString() : AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceName.ToString();

                        }
                    }

                    cartSummaryModel.IsService = true;
                    // The group-on flag is sent as the string "1" or "0", not as a bool.
                    cartSummaryModel.IsGroupOnService = AppointmentListItemPage.objAppointmentListItemPage._isGroupOn == true ? "1" : "0";
                    cartSummaryModel.ImageName = AppointmentListPage.objAppointmentListPage.imageUrl;
                    cartSummaryModel.MemberId = int.Parse(memberId.ToString());
                    cartSummaryModel.AdditionalPrice = _selectedAppoinmentItemModel.AdditionalPersonPrice;
                    cartSummaryModel.AdditionalPersonBeNamed = _selectedAppoinmentItemModel.AdditionalPersonBeNamed;
                    cartSummaryModel.AdditionalPersonmaxallow = _maxallowSelected;
                    cartSummaryModel.AdvanceBooking = _selectedAppoinmentItemModel.AdvanceBooking;
                    cartSummaryModel.AdvanceBookingFee = _selectedAppoinmentItemModel.AdvanceBookingFee;
                    cartSummaryModel.AdditionalPersonFromOnline = _selectedAppoinmentItemModel.AdditionalPersonFromOnline;
                    // With no slot selection, a single cart entry is posted with Quantity taken
                    // from _appointmentsPurchase. Otherwise one entry is posted per selected slot,
                    // each with Quantity 1.
                    if (_selectedAppoinmentItemModel.NoSlotSelection == true)
                    {

                        if (AppointmentListPage.objAppointmentListPage != null)
                        {
                            int _displayPrice = AppointmentListPage.objAppointmentListPage.displayPrice;

                            // A displayPrice of zero or less hides the price, so the entry is
                            // posted at 0 instead of serviceCost.
                            if (AppointmentListPage.objAppointmentListPage.displayPrice > 0)
                            {
                                double serviceCost = double.Parse(AppointmentListPage.objAppointmentListPage.serviceCost.ToString());
                                cartSummaryModel.Price = serviceCost;
                                // When the service offers both full payment and an initial
                                // deposit, full payment wins and initialDeposit is false. When it
                                // offers only the deposit, initialDeposit is true. When it offers
                                // neither, the model's default stays.
                                if ((_selectedAppoinmentItemModel.FullPaymentChk > 0) && (_selectedAppoinmentItemModel.InitialDepositChk > 0))
                                {
                                    cartSummaryModel.initialDeposit = false;
                                }
                                else if (_selectedAppoinmentItemModel.InitialDepositChk > 0)
                                {
                                    cartSummaryModel.initialDeposit = true;
                                }
                            }
                            else
                            {
                                cartSummaryModel.Price = 0;
                            }
                        }

                        cartSummaryModel.Quantity = _appointmentsPurchase;

                        var resposeData = await _cartBusiness.SavetoCart(Application.Current.Properties["CustomerName"].ToString(), Application.Current.Properties["apiKey"].ToString(),
                    cartSummaryModel);

                        responseMsg = resposeData.message;
                        // Success depends only on the server message matching "CART ADDED" after
                        // trimming and upper-casing. Any other text counts as failure, and
                        // responseMsg keeps that text for the duplicate and payment checks at the
                        // end.
                        if (resposeData.message.Trim().ToUpper() != "CART ADDED")
                            _isSuccess = false;
                        else
                        {
                            parentCartId = resposeData.cartId;
                            _isSuccess = true;
                        }

                        // Add-ons are posted only after the parent service entry succeeds, because
                        // they need its cartId.
                        if (_isSuccess && AppointmentAddOnListPage.objAppointmentAddOnListPage != null)
                        {
                            if (AppointmentAddOnListPage.objAppointmentAddOnListPage.selectedAppointmentsAddOnsModelList != null && AppointmentAddOnListPage.objAppointmentAddOnListPage.selectedAppointmentsAddOnsModelList.Count > 0)
                            {
                                try

                                {
                                    // One model is reused for every add-on, so a field that is not
                                    // reassigned in the loop carries over from the previous
                                    // add-on. Id is never reset in this loop.
                                    CartModel cartAddOnModel = new CartModel();
                                    foreach (var objAppointmentAddOnItemModel in AppointmentAddOnListPage.objAppointmentAddOnListPage.selectedAppointmentsAddOnsModelList)
                                    {
                                        // A group image is preferred over the add-on's own image
                                        // when a group has the same id as AddonItemId. int.Parse
                                        // throws on a non-numeric AddonItemId, and that ends the
                                        // whole add-on loop through the catch.
                                        var _imageSelected = AppointmentListPage.objAppointmentListPage._allGroups.Where(c => c.GroupId == int.Parse(objAppointmentAddOnItemModel.AddonItemId)).FirstOrDefault();

                                        cartAddOnModel.CustomerId = int.Parse(Application.Current.Properties["customerId"].ToString());
                                        cartAddOnModel.ProviderId = int.Parse(Application.Current.Properties["ProviderId"].ToString());
                                        cartAddOnModel.ItemName = objAppointmentAddOnItemModel.AddonName;
                                        cartAddOnModel.ItemType = "appointments";
                                        cartAddOnModel.ItemId = int.Parse(objAppointmentAddOnItemModel.AddonItemId);
                                        cartAddOnModel.addonId = int.Parse(objAppointmentAddOnItemModel.Id);
                                        cartAddOnModel.addonId = int.Parse(objAppointmentAddOnItemModel.Id);
                                        cartAddOnModel.Price = objAppointmentAddOnItemModel.AddonPrice;
                                        cartAddOnModel.Quantity = 1;
                                        // The add-on slot comes from SlotNameInput, because this
                                        // path has no per-slot loop.
                                        cartAddOnModel.Slot = SlotNameInput.ToString("MMM dd yyyy hh:mm tt");
                                        cartAddOnModel.IsProduct = false;
                                        cartAddOnModel.IsClass = false;
                                        cartAddOnModel.IsService = true;
                                        cartAddOnModel.IsAddOn = true;
                                        cartAddOnModel.InventoryId = int.Parse(objAppointmentAddOnItemModel.Id);
                                        cartAddOnModel.LocationId = int.Parse(AppointmentListItemPage.objAppointmentListItemPage.locationId);
                                        cartAddOnModel.LocationName = AppointmentListItemPage.objAppointmentListItemPage.locationName.ToString();
                                        // Like the service entry above, the provider list values
                                        // are used when AppointmentSlotListNewPage was never
                                        // opened.
                                        cartAddOnModel.ResourceId = AppointmentSlotListNewPage.objAppointmentSlotListNewPage == null ? AppointmentProviderListPage.objAppointmentProviderListPage.providerId : (string.IsNullOrEmpty(AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceId.ToString()) ? AppointmentProviderListPage.objAppointmentProviderListPage.providerId : AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceId.ToString());
                                        cartAddOnModel.ResourceName = AppointmentSlotListNewPage.objAppointmentSlotListNewPage == null ? AppointmentProviderListPage.objAppointmentProviderListPage.providerName.ToString() : (string.IsNullOrEmpty(AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceName?.ToString()) ? AppointmentProviderListPage.objAppointmentProviderListPage.providerName.ToString() : AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceName.ToString());

                                        if (_imageSelected != null)
                                        {
                                            cartAddOnModel.ImageName = _imageSelected.Image;
                                        }
                                        else
                                        {
                                            cartAddOnModel.ImageName = objAppointmentAddOnItemModel.Image;
                                        }
                                        cartAddOnModel.ParentCartId = parentCartId;
                                        var resposeData1 = await _cartBusiness.SavetoCart(Application.Current.Properties["CustomerName"].ToString(), Application.Current.Properties["apiKey"].ToString(),
                    cartAddOnModel);
                                        responseMsg = resposeData1.message;
                                        // The first rejected add-on stops the rest. _isSuccess
                                        // stays true from the parent entry, so checkout still
                                        // opens with a partial set of add-ons.
                                        if (resposeData1.message.Trim().ToUpper() != "CART ADDED")
                                            break;
                                        _isSuccess = true;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // The exception is only captured and not reported. The service
                                    // entry remains in the cart and checkout still opens.
                                    var message = ex.Message;
                                }
                            }

                            if (AppointmentAddOnListPage.objAppointmentAddOnListPage.listProductOptionAddon != null && AppointmentAddOnListPage.objAppointmentAddOnListPage.listProductOptionAddon.Count > 0)
                            {
                                try
                                {
                                    // Product add-ons are posted as ItemType "product" with
                                    // IsProduct set. Price is the unit price plus surcharge, for
                                    // example 10.00 + 2.50 = 12.50, sent with the chosen Quantity.
                                    CartModel cartAddOnModel = new CartModel();
                                    foreach (var objAppointmentAddOnItemModel in AppointmentAddOnListPage.objAppointmentAddOnListPage.listProductOptionAddon)
                                    {

                                        cartAddOnModel.Id = 0;
                                        cartAddOnModel.CustomerId = int.Parse(Application.Current.Properties["customerId"].ToString());
                                        cartAddOnModel.ProviderId = int.Parse(Application.Current.Properties["ProviderId"].ToString());
                                        cartAddOnModel.ItemName = objAppointmentAddOnItemModel.AddonName;
                                        cartAddOnModel.ItemType = "product";

                                        cartAddOnModel.ItemId = int.Parse(objAppointmentAddOnItemModel.AddonId);
                                        cartAddOnModel.Price = objAppointmentAddOnItemModel.AddonPrice + objAppointmentAddOnItemModel.Surcharge;
                                        cartAddOnModel.DeliveryPrice = 0;
                                        cartAddOnModel.Quantity = int.Parse(objAppointmentAddOnItemModel.Quantity);
                                        cartAddOnModel.IsProduct = true;
                                        cartAddOnModel.IsClass = false;
                                        cartAddOnModel.IsService = false;
                                        cartAddOnModel.IsAddOn = true;
                                        cartAddOnModel.InventoryId = int.Parse(objAppointmentAddOnItemModel.InventoryId);

                                        cartAddOnModel.ImageName = objAppointmentAddOnItemModel.Image;
                                        // The flag is a string: "0" by default, and "1" for home
                                        // delivery, point of pickup or ship-to-address options.
                                        cartAddOnModel.IsShippingProductsAvaialble = "0";
                                        cartAddOnModel.ParentCartId = parentCartId;

                                        if (objAppointmentAddOnItemModel.ShippingOption == (int)ShippingTypeEnum.HOME_DELIVERY || objAppointmentAddOnItemModel.ShippingOption == (int)ShippingTypeEnum.POINT_OF_PICKUP || objAppointmentAddOnItemModel.ShippingOption == (int)ShippingTypeEnum.SHIP_TO_ADDRESS)
                                        {
                                            cartAddOnModel.IsShippingProductsAvaialble = "1";
                                        }


                                        if (AppointmentReviewPage.objAppointmentReviewPage != null)
                                        {
                                            // The default shipping address is attached only when
                                            // the review page exists. The value is null when no
                                            // address is marked DefaultShipping.
                                            cartAddOnModel.AddressDetailsModel = AppointmentReviewPage.objAppointmentReviewPage._addressDetailsModelList.Where(x => x.DefaultShipping == true).FirstOrDefault();
                                        }

                                        var resposeData1 = await _cartBusiness.SavetoCart(Application.Current.Properties["CustomerName"].ToString(), Application.Current.Properties["apiKey"].ToString(),
                cartAddOnModel);
                                        responseMsg = resposeData1.message;
                                        if (resposeData1.message.Trim().ToUpper() != "CART ADDED")
                                            break;
                                        _isSuccess = true;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    var message = ex.Message;
                                }
                            }


                        }

                    }
                    else
                    {

                        // Same price rule as the no-slot path, but without the deposit flags.
                        if (AppointmentListPage.objAppointmentListPage != null)
                        {
                            int _displayPrice = AppointmentListPage.objAppointmentListPage.displayPrice;

                            if (AppointmentListPage.objAppointmentListPage.displayPrice > 0)
                            {
                                cartSummaryModel.Price = double.Parse(AppointmentListPage.objAppointmentListPage.serviceCost.ToString());

                            }
                            else
                            {
                                cartSummaryModel.Price = 0;
                            }
                        }

                        // Each slot becomes its own cart entry with Quantity 1. For example, three
                        // selected slots produce three service entries, each followed by its own
                        // add-ons.
                        cartSummaryModel.Quantity = 1;

                        if (PackagesListPopupView.objPackagesListPopupView != null && PackagesListPopupView.objPackagesListPopupView.dontReedem == "Reedem")
                        {
                            cartSummaryModel.PackageEnrollmentId = PackagesListPopupView.objPackagesListPopupView.packageEnrollmentId;
                            cartSummaryModel.PackageItemId = PackagesListPopupView.objPackagesListPopupView.packageItemId;
                        }

                        if (_selectedAppoinmentItemModel.NewBookingProcess == true)
                        {
                            // New booking flow: each user-selected slot carries its own resource,
                            // so entries can go to different resources.
                            for (var i = 0; i < AppointmentProviderSlotsListPage.objAppointmentProviderSlotsListPage.objuserSelectedSlots.Count; i++)
                            {

                                // SelectedDateSlot holds two dates joined by "$". The part before
                                // is the display slot and the part after is the API slot. A value
                                // without "$" makes slotParts[1] throw, and the outer catch shows
                                // the error alert.
                                var slotParts = AppointmentProviderSlotsListPage.objAppointmentProviderSlotsListPage.objuserSelectedSlots[i].SelectedDateSlot.ToString().Split("$").ToList();

                                // Convert.ToDateTime parses with the current culture, so the
                                // stored slot text has to match the device's date format.
                                var sd = Convert.ToDateTime(slotParts[0]);

                                cartSummaryModel.Slot = sd.ToString("MMM dd yyyy hh:mm tt");
                                var sdApi = Convert.ToDateTime(slotParts[1]);

                                cartSummaryModel.APISlotName = sdApi.ToString("MMM dd yyyy hh:mm tt");
                                cartSummaryModel.TimeZoneName = AppointmentProviderSlotsListPage.objAppointmentProviderSlotsListPage._timeZoneName;
                                cartSummaryModel.ResourceId = AppointmentProviderSlotsListPage.objAppointmentProviderSlotsListPage.objuserSelectedSlots[i].ResourceId;
                                cartSummaryModel.ResourceName = AppointmentProviderSlotsListPage.objAppointmentProviderSlotsListPage.objuserSelectedSlots[i].ResourceName.ToString();
                                // The same additional-people list is attached to every slot entry.
                                // When it is empty, the field keeps whatever it held before.
                                if (myAdditionalPeopleList != null && myAdditionalPeopleList.Count>0)
                                {
                                    cartSummaryModel.AdditionalAppointments = myAdditionalPeopleList;                                   
                                }

                                // cartSummaryModel is reused across iterations. Only the fields
                                // set in this loop change between posts.
                                var resposeData = await _cartBusiness.SavetoCart(Application.Current.Properties["CustomerName"].ToString(), Application.Current.Properties["apiKey"].ToString(),
                    cartSummaryModel);

                                responseMsg = resposeData.message;
                                // A rejected slot stops the remaining slots. Slots that were
                                // already added stay in the cart, and _isSuccess is set back to
                                // false.
                                if (resposeData.message.Trim().ToUpper() != "CART ADDED")
                                {
                                    _isSuccess = false;
                                    break;
                                }
                                // Each later add-on links to the cart entry of this slot.
                                parentCartId = resposeData.cartId;
                                _isSuccess = true;

                                if (_isSuccess && AppointmentAddOnListPage.objAppointmentAddOnListPage != null)
                                {
                                    if (AppointmentAddOnListPage.objAppointmentAddOnListPage.selectedAppointmentsAddOnsModelList != null && AppointmentAddOnListPage.objAppointmentAddOnListPage.selectedAppointmentsAddOnsModelList.Count > 0)
                                    {
                                        try

                                        {
                                            CartModel cartAddOnModel = new CartModel();
                                            foreach (var objAppointmentAddOnItemModel in AppointmentAddOnListPage.objAppointmentAddOnListPage.selectedAppointmentsAddOnsModelList)
                                            {
                                                var _imageSelected = AppointmentListPage.objAppointmentListPage._allGroups.Where(c => c.GroupId == int.Parse(objAppointmentAddOnItemModel.AddonItemId)).FirstOrDefault();

                                                cartAddOnModel.CustomerId = int.Parse(Application.Current.Properties["customerId"].ToString());
                                                cartAddOnModel.ProviderId = int.Parse(Application.Current.Properties["ProviderId"].ToString());
                                                cartAddOnModel.ItemName = objAppointmentAddOnItemModel.AddonName;
                                                cartAddOnModel.ItemType = "appointments";
                                                cartAddOnModel.ItemId = int.Parse(objAppointmentAddOnItemModel.AddonItemId);
                                                cartAddOnModel.addonId = int.Parse(objAppointmentAddOnItemModel.Id);
                                                cartAddOnModel.Price = objAppointmentAddOnItemModel.AddonPrice;
                                                cartAddOnModel.Quantity = 1;
                                                // The add-on slot is the API-side time (sdApi), not
                                                // the display time that the service entry's Slot
                                                // uses.
                                                cartAddOnModel.Slot = sdApi.ToString("MMM dd yyyy hh:mm tt");
                                                cartAddOnModel.IsProduct = false;
                                                cartAddOnModel.IsClass = false;
                                                cartAddOnModel.IsService = true;
                                                cartAddOnModel.IsAddOn = true;
                                                cartAddOnModel.InventoryId = int.Parse(objAppointmentAddOnItemModel.Id);
                                                cartAddOnModel.LocationId = int.Parse(AppointmentListItemPage.objAppointmentListItemPage.locationId);
                                                cartAddOnModel.LocationName = AppointmentListItemPage.objAppointmentListItemPage.locationName.ToString();
                                                // Here the resource comes from the same selected
                                                // slot as the service entry above.
                                                cartAddOnModel.ResourceId = AppointmentProviderSlotsListPage.objAppointmentProviderSlotsListPage.objuserSelectedSlots[i].ResourceId;
                                                cartAddOnModel.ResourceName = AppointmentProviderSlotsListPage.objAppointmentProviderSlotsListPage.objuserSelectedSlots[i].ResourceName.ToString();


                                                if (_imageSelected != null)
                                                {
                                                    cartAddOnModel.ImageName = _imageSelected.Image;
                                                }
                                                else
                                                {
                                                    cartAddOnModel.ImageName = objAppointmentAddOnItemModel.Image;
                                                }
                                                cartAddOnModel.ParentCartId = parentCartId;
                                                var resposeData1 = await _cartBusiness.SavetoCart(Application.Current.Properties["CustomerName"].ToString(), Application.Current.Properties["apiKey"].ToString(),
                    cartAddOnModel);
                                                // responseMsg takes the parent slot's message here,
                                                // not the add-on's. A rejected add-on therefore does
                                                // not change the alert text shown later.
                                                responseMsg = resposeData.message;
                                                if (resposeData1.message.Trim().ToUpper() != "CART ADDED")
                                                    break;
                                                _isSuccess = true;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            var message = ex.Message;
                                        }
                                    }

                                    if (AppointmentAddOnListPage.objAppointmentAddOnListPage.listProductOptionAddon != null && AppointmentAddOnListPage.objAppointmentAddOnListPage.listProductOptionAddon.Count > 0)
                                    {
                                        try
                                        {
                                            CartModel cartAddOnModel = new CartModel();
                                            foreach (var objAppointmentAddOnItemModel in AppointmentAddOnListPage.objAppointmentAddOnListPage.listProductOptionAddon)
                                            {

                                                cartAddOnModel.Id = 0;
                                                cartAddOnModel.CustomerId = int.Parse(Application.Current.Properties["customerId"].ToString());
                                                cartAddOnModel.ProviderId = int.Parse(Application.Current.Properties["ProviderId"].ToString());
                                                cartAddOnModel.ItemName = objAppointmentAddOnItemModel.AddonName;
                                                cartAddOnModel.ItemType = "product";

                                                cartAddOnModel.ItemId = int.Parse(objAppointmentAddOnItemModel.AddonId);
                                                cartAddOnModel.Price = objAppointmentAddOnItemModel.AddonPrice + objAppointmentAddOnItemModel.Surcharge;
                                                cartAddOnModel.DeliveryPrice = 0;
                                                cartAddOnModel.Quantity = int.Parse(objAppointmentAddOnItemModel.Quantity);
                                                cartAddOnModel.IsProduct = true;
                                                cartAddOnModel.IsClass = false;
                                                cartAddOnModel.IsService = false;
                                                cartAddOnModel.IsAddOn = true;
                                                cartAddOnModel.InventoryId = int.Parse(objAppointmentAddOnItemModel.InventoryId);

                                                cartAddOnModel.ImageName = objAppointmentAddOnItemModel.Image;
                                                cartAddOnModel.IsShippingProductsAvaialble = "0";
                                                cartAddOnModel.ParentCartId = parentCartId;

                                                if (objAppointmentAddOnItemModel.ShippingOption == (int)ShippingTypeEnum.HOME_DELIVERY || objAppointmentAddOnItemModel.ShippingOption == (int)ShippingTypeEnum.POINT_OF_PICKUP || objAppointmentAddOnItemModel.ShippingOption == (int)ShippingTypeEnum.SHIP_TO_ADDRESS)
                                                {
                                                    cartAddOnModel.IsShippingProductsAvaialble = "1";
                                                }


                                                if (AppointmentReviewPage.objAppointmentReviewPage != null)
                                                {
                                                    cartAddOnModel.AddressDetailsModel = AppointmentReviewPage.objAppointmentReviewPage._addressDetailsModelList.Where(x => x.DefaultShipping == true).FirstOrDefault();
                                                }

                                                var resposeData1 = await _cartBusiness.SavetoCart(Application.Current.Properties["CustomerName"].ToString(), Application.Current.Properties["apiKey"].ToString(),
                cartAddOnModel);
                                                responseMsg = resposeData.message;
                                                if (resposeData1.message.Trim().ToUpper() != "CART ADDED")
                                                    break;
                                                _isSuccess = true;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            var message = ex.Message;
                                        }
                                    }


                                }
                            }
                        }
                        else
                        {
                            // Older flow: slots come from the distinct list on
                            // AppointmentSlotListNewPage, each with the same "display$api" format.
                            // The resource fields set earlier stay the same for every slot.
                            for (var i = 0; i < AppointmentSlotListNewPage.objAppointmentSlotListNewPage.distinct.Count; i++)
                            {

                                var slotParts = AppointmentSlotListNewPage.objAppointmentSlotListNewPage.distinct[i].ToString().Split("$").ToList();

                                var sd = Convert.ToDateTime(slotParts[0]);

                                cartSummaryModel.Slot = sd.ToString("MMM dd yyyy hh:mm tt");
                                var sdApi = Convert.ToDateTime(slotParts[1]);

                                cartSummaryModel.APISlotName = sdApi.ToString("MMM dd yyyy hh:mm tt");
                                cartSummaryModel.TimeZoneName = AppointmentSlotListNewPage.objAppointmentSlotListNewPage.timeZoneName;
                                if (myAdditionalPeopleList != null && myAdditionalPeopleList.Count > 0)
                                {
                                    cartSummaryModel.AdditionalAppointments = myAdditionalPeopleList;
                                }

                                var resposeData = await _cartBusiness.SavetoCart(Application.Current.Properties["CustomerName"].ToString(), Application.Current.Properties["apiKey"].ToString(),
                    cartSummaryModel);

                                responseMsg = resposeData.message;
                                if (resposeData.message.Trim().ToUpper() != "CART ADDED")
                                {
                                    _isSuccess = false;
                                    break;
                                }
                                parentCartId = resposeData.cartId;
                                _isSuccess = true;

                                if (_isSuccess && AppointmentAddOnListPage.objAppointmentAddOnListPage != null)
                                {
                                    if (AppointmentAddOnListPage.objAppointmentAddOnListPage.selectedAppointmentsAddOnsModelList != null && AppointmentAddOnListPage.objAppointmentAddOnListPage.selectedAppointmentsAddOnsModelList.Count > 0)
                                    {
                                        try

                                        {
                                            CartModel cartAddOnModel = new CartModel();
                                            foreach (var objAppointmentAddOnItemModel in AppointmentAddOnListPage.objAppointmentAddOnListPage.selectedAppointmentsAddOnsModelList)
                                            {
                                                var _imageSelected = AppointmentListPage.objAppointmentListPage._allGroups.Where(c => c.GroupId == int.Parse(objAppointmentAddOnItemModel.AddonItemId)).FirstOrDefault();

                                                cartAddOnModel.CustomerId = int.Parse(Application.Current.Properties["customerId"].ToString());
                                                cartAddOnModel.ProviderId = int.Parse(Application.Current.Properties["ProviderId"].ToString());
                                                cartAddOnModel.ItemName = objAppointmentAddOnItemModel.AddonName;
                                                cartAddOnModel.ItemType = "appointments";
                                                cartAddOnModel.ItemId = int.Parse(objAppointmentAddOnItemModel.AddonItemId);
                                                cartAddOnModel.addonId = int.Parse(objAppointmentAddOnItemModel.Id);
                                                cartAddOnModel.Price = objAppointmentAddOnItemModel.AddonPrice;
                                                cartAddOnModel.Quantity = 1;
                                                cartAddOnModel.Slot = sdApi.ToString("MMM dd yyyy hh:mm tt");
                                                cartAddOnModel.IsProduct = false;
                                                cartAddOnModel.IsClass = false;
                                                cartAddOnModel.IsService = true;
                                                cartAddOnModel.IsAddOn = true;
                                                cartAddOnModel.InventoryId = int.Parse(objAppointmentAddOnItemModel.Id);
                                                cartAddOnModel.LocationId = int.Parse(AppointmentListItemPage.objAppointmentListItemPage.locationId);
                                                cartAddOnModel.LocationName = AppointmentListItemPage.objAppointmentListItemPage.locationName.ToString();
                                                cartAddOnModel.ResourceId = string.IsNullOrEmpty(AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceId.ToString()) ? AppointmentProviderListPage.objAppointmentProviderListPage.providerId : AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceId.ToString();
                                                cartAddOnModel.ResourceName = string.IsNullOrEmpty(AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceName?.ToString()) ? AppointmentProviderListPage.objAppointmentProviderListPage.providerName.ToString() : AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceName.ToString();


                                                if (_imageSelected != null)
                                                {
                                                    cartAddOnModel.ImageName = _imageSelected.Image;
                                                }
                                                else
                                                {
                                                    cartAddOnModel.ImageName = objAppointmentAddOnItemModel.Image;
                                                }
                                                cartAddOnModel.ParentCartId = parentCartId;
                                                var resposeData1 = await _cartBusiness.SavetoCart(Application.Current.Properties["CustomerName"].ToString(), Application.Current.Properties["apiKey"].ToString(),
                    cartAddOnModel);
                                                responseMsg = resposeData.message;
                                                if (resposeData1.message.Trim().ToUpper() != "CART ADDED")
                                                    break;
                                                _isSuccess = true;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            var message = ex.Message;
                                        }
                                    }

                                    if (AppointmentAddOnListPage.objAppointmentAddOnListPage.listProductOptionAddon != null && AppointmentAddOnListPage.objAppointmentAddOnListPage.listProductOptionAddon.Count > 0)
                                    {
                                        try
                                        {
                                            CartModel cartAddOnModel = new CartModel();
                                            foreach (var objAppointmentAddOnItemModel in AppointmentAddOnListPage.objAppointmentAddOnListPage.listProductOptionAddon)
                                            {

                                                cartAddOnModel.Id = 0;
                                                cartAddOnModel.CustomerId = int.Parse(Application.Current.Properties["customerId"].ToString());
                                                cartAddOnModel.ProviderId = int.Parse(Application.Current.Properties["ProviderId"].ToString());
                                                cartAddOnModel.ItemName = objAppointmentAddOnItemModel.AddonName;
                                                cartAddOnModel.ItemType = "product";

                                                cartAddOnModel.ItemId = int.Parse(objAppointmentAddOnItemModel.AddonId);
                                                // The price and surcharge go through a string round
                                                // trip, which parses with the current culture and
                                                // gives the same sum as adding them directly.
                                                cartAddOnModel.Price = double.Parse(objAppointmentAddOnItemModel.AddonPrice.ToString()) + double.Parse(objAppointmentAddOnItemModel.Surcharge.ToString());
                                                cartAddOnModel.DeliveryPrice = 0;
                                                cartAddOnModel.Quantity = int.Parse(objAppointmentAddOnItemModel.Quantity);
                                                cartAddOnModel.IsProduct = true;
                                                cartAddOnModel.IsClass = false;
                                                cartAddOnModel.IsService = false;
                                                cartAddOnModel.IsAddOn = true;
                                                cartAddOnModel.InventoryId = int.Parse(objAppointmentAddOnItemModel.InventoryId);

                                                cartAddOnModel.ImageName = objAppointmentAddOnItemModel.Image;
                                                cartAddOnModel.IsShippingProductsAvaialble = "0";
                                                cartAddOnModel.ParentCartId = parentCartId;

                                                if (objAppointmentAddOnItemModel.ShippingOption == (int)ShippingTypeEnum.HOME_DELIVERY || objAppointmentAddOnItemModel.ShippingOption == (int)ShippingTypeEnum.POINT_OF_PICKUP || objAppointmentAddOnItemModel.ShippingOption == (int)ShippingTypeEnum.SHIP_TO_ADDRESS)
                                                {
                                                    cartAddOnModel.IsShippingProductsAvaialble = "1";
                                                }


                                                if (AppointmentReviewPage.objAppointmentReviewPage != null)
                                                {
                                                    cartAddOnModel.AddressDetailsModel = AppointmentReviewPage.objAppointmentReviewPage._addressDetailsModelList.Where(x => x.DefaultShipping == true).FirstOrDefault();
                                                }

                                                var resposeData1 = await _cartBusiness.SavetoCart(Application.Current.Properties["CustomerName"].ToString(), Application.Current.Properties["apiKey"].ToString(),
                cartAddOnModel);
                                                responseMsg = resposeData.message;
                                                if (resposeData1.message.Trim().ToUpper() != "CART ADDED")
                                                    break;
                                                _isSuccess = true;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            var message = ex.Message;
                                        }
                                    }
                                }
                            }
                        }                       
                    }

                    // Succeeds when every service entry was accepted, even if an add-on failed.
                    if (_isSuccess)
                    {
                        ShowCheckOutPopup();
                        // Stored as the string "True" in the application properties, not as a
                        // bool.
                        Application.Current.Properties["IsCountDownTimerStart"] = "True";
                        backButton = true;
                    }                   
                    else
                    {
                        // The message texts are matched by substring. A failure message that
                        // contains neither "DUPLICATE" nor "PAYMENT" gives no alert at all.
                        if (responseMsg.ToUpper().Contains("DUPLICATE"))
                        {
                            await DisplayAlert("Warning","Same record already there in cart for same service.","OK");                            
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
                // Entries posted before the failure stay in the cart, and the checkout popup is
                // not shown; only the error alert is.
                var message = ex.Message;
                await DisplayAlert("Error", "Error while adding to cart...", "OK");
            }
        }
    }
}
