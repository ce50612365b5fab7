/*
 * Turns the choices made on the appointment review screen into cart entries. It reads values left
 * on static instances of earlier booking pages and in App.Current.Properties, fills CartModel
 * objects, and posts them one at a time through _cartBusiness.SavetoCart. The main appointment
 * entry is saved first, and the cartId it returns becomes the ParentCartId of each add-on service
 * and product option saved after it. On success the next button is hidden and a checkout popup
 * opens; the popup's callback then chooses which page to push. On failure, the message of the last
 * response picks an alert. Button_Clicked blocks repeat taps and routes to the person list page,
 * and formsAgreementsBind loads the forms data that Button_Clicked checks.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using BaseXamarinApp.Views.PopUp;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace BaseXamarinApp.Views.Appointment
{
    public partial class AppointmentReviewPage : ContentPage
    {
        /// <summary>
        /// Builds and saves the main cart entry and then its add-ons. isSuccess and responeMessage
        /// collect the outcome of every SavetoCart call so the code after the branches can pick
        /// success or an alert. Any exception ends the method in the catch, including a failed
        /// int.Parse, a missing App property key, a null page instance or a bad slot date. In that
        /// case no popup or alert is shown.
        /// </summary>
        private async void saveCartDetails()
        {
            try
            {

                // Stays "0" unless a main save returns "CART ADDED". Add-ons saved after that
                // point link to the returned cartId through ParentCartId.
                string parentCartId = "0";
                bool isSuccess = false;
                string responeMessage = string.Empty;
                CartModel objCartModel = new CartModel();
                // Nothing is saved unless serviceId is set and converts to a positive number.
                // Without this the method falls through with isSuccess false and an empty
                // responeMessage, so none of the alert texts match and the user sees nothing. A
                // non-numeric serviceId makes Convert.ToInt32 throw and lands in the catch.
                if (AppointmentListPage.objAppointmentListPage.serviceId != null && Convert.ToInt32(AppointmentListPage.objAppointmentListPage.serviceId) > 0)
                {
                    objCartModel.Id = 0;
                    objCartModel.CustomerId = int.Parse(App.Current.Properties["customerId"].ToString());
                    objCartModel.ItemName = AppointmentListPage.objAppointmentListPage.serviceName.ToString();
                    objCartModel.ItemType = "appointments";
                    objCartModel.ItemId = int.Parse(AppointmentListPage.objAppointmentListPage.serviceId);
                    objCartModel.LocationId = int.Parse(AppointmentListItemPage.objAppointmentListItemPage.locationId);
                    objCartModel.LocationName = AppointmentListItemPage.objAppointmentListItemPage.locationName.ToString();
                    objCartModel.ProviderId = int.Parse(App.Current.Properties["ProviderId"].ToString());

                    // In the older booking flow the resource comes from the slot page when it
                    // exists, with the provider page as fallback. In the new flow this block is
                    // skipped and the resource is set per selected slot in the loop further down.
                    if (!_selectedAppoinmentItemModel.NewBookingProcess)
                    {
                        if (AppointmentSlotListNewPage.objAppointmentSlotListNewPage == null)
                        {

                            objCartModel.ResourceId = AppointmentProviderListPage.objAppointmentProviderListPage.providerId;
                            objCartModel.ResourceName = AppointmentProviderListPage.objAppointmentProviderListPage.providerName.ToString();
                        }
                        else
                        {
                            // An empty resourceId on the slot page falls back to the provider
                            // page's providerId. The same fallback applies to the name on the next
                            // line.
                            objCartModel.ResourceId = String.IsNullOrEmpty(AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceId.ToString()) ? AppointmentProviderListPage.objAppointmentProviderListPage.providerId : AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceId.ToString();
                            objCartModel.ResourceName = String.IsNullOrEmpty(AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceName.ToString()) ? AppointmentProviderListPage.objAppointmentProviderListPage.providerName.ToString() : AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceName.ToString();
                        }
                    }
                    objCartModel.IsService = true;
                    // The group flag is sent as the string "1" or "0" rather than a bool.
                    objCartModel.IsGroupOnService = AppointmentListItemPage.objAppointmentListItemPage._isGroupOn ? "1" : "0";
                    objCartModel.ImageName = AppointmentListPage.objAppointmentListPage.imageUrl;
                    objCartModel.MemberId = 0;
                    objCartModel.AdditionalPrice = _selectedAppoinmentItemModel.AdditionalPersonPrice;
                    objCartModel.AdditionalPersonBeNamed = _selectedAppoinmentItemModel.AdditionalPersonBeNamed;
                    // A null _maxallowSelected is sent as 0; any other value must be an integer
                    // string or int.Parse throws.
                    objCartModel.AdditionalPersonmaxallow = int.Parse(_maxallowSelected != null ? _maxallowSelected : "0");
                    objCartModel.AdditionalPersonFromOnline = _selectedAppoinmentItemModel.AdditionalPersonFromOnline;
                    objCartModel.AdvanceBooking = _selectedAppoinmentItemModel.AdvanceBooking;
                    objCartModel.AdvanceBookingFee = _selectedAppoinmentItemModel.AdvanceBookingFee;
                    // Two save paths. Without slot selection, one entry is saved with Quantity set
                    // to _appointmentsPurchase and no slot. With slot selection, one entry per
                    // chosen slot is saved with Quantity 1.
                    if (_selectedAppoinmentItemModel.NoSlotSelection)
                    {
                        if (AppointmentListPage.objAppointmentListPage != null)
                        {
                            // serviceCost is charged only when displayPrice is positive;
                            // otherwise, or when the list page instance is missing, the price is
                            // 0.
                            if (AppointmentListPage.objAppointmentListPage.displayPrice > 0)
                            {
                                double price = double.Parse(AppointmentListPage.objAppointmentListPage.serviceCost.ToString());
                                objCartModel.Price = price;
                                // Deposit rule: when both FullPaymentChk and InitialDepositChk are
                                // positive, initialDeposit is false. When only InitialDepositChk
                                // is positive, it is true. When neither is positive, it keeps the
                                // CartModel default. For example, FullPaymentChk 1 and
                                // InitialDepositChk 1 gives false, while 0 and 1 gives true.
                                if (_selectedAppoinmentItemModel.FullPaymentChk > 0 && _selectedAppoinmentItemModel.InitialDepositChk > 0)
                                {
                                    objCartModel.initialDeposit = false;
                                }
                                else
                                {
                                    if (_selectedAppoinmentItemModel.InitialDepositChk > 0)
                                    {
                                        objCartModel.initialDeposit = true;
                                    }
                                }
                            }
                            else
                                objCartModel.Price = 0;
                        }
                        else
                        {
                            objCartModel.Price = 0;
                        }
                        objCartModel.Quantity = _appointmentsPurchase;
                        // The customer name and apiKey come from App.Current.Properties on every
                        // call. A missing key throws from the dictionary indexer before any
                        // request is sent.
                        var saveCartResponseModel = await _cartBusiness.SavetoCart(App.Current.Properties["CustomerName"].ToString(), App.Current.Properties["apiKey"].ToString(), objCartModel);
                        responeMessage = saveCartResponseModel.message;
                        // Success is recognised only by the reply text: it is trimmed and
                        // upper-cased, so " Cart Added " counts while any other message counts as
                        // a failure.
                        if (saveCartResponseModel.message.Trim().ToUpper() != "CART ADDED")
                        {
                            isSuccess = false;
                        }
                        else
                        {
                            parentCartId = saveCartResponseModel.cartId;
                            isSuccess = true;
                        }

                        // Add-ons are saved only after the main entry succeeded, and only when the
                        // add-on page exists with AddonType "service" or "product".
                        if (isSuccess && AppointmentAddOnListPage.objAppointmentAddOnListPage != null && (AppointmentAddOnListPage.objAppointmentAddOnListPage.AddonType == "service" || AppointmentAddOnListPage.objAppointmentAddOnListPage.AddonType == "product"))
                        {
                            if (AppointmentAddOnListPage.objAppointmentAddOnListPage.selectedAppointmentsAddOnsModelList.Count > 0)
                            {
                                // One CartModel instance is reused for every add-on in the loop.
                                // Each iteration overwrites its fields before the save, and fields
                                // not set here carry over from the previous add-on.
                                CartModel clsCartModel = new CartModel();
                                foreach (AppointmentAddOnItemModel objAppointmentAddOnItemModel in AppointmentAddOnListPage.objAppointmentAddOnListPage.selectedAppointmentsAddOnsModelList)
                                {

                                    // Looks for an appointment group whose GroupId equals the
                                    // add-on's item id, only to prefer its image. FirstOrDefault
                                    // yields null when none matches, and then the add-on's own
                                    // image is used.
                                    AppointmentGroupModel objAppointmentGroupModel = AppointmentListPage.objAppointmentListPage._allGroups.Where(c => c.GroupId == int.Parse(objAppointmentAddOnItemModel.AddonItemId)).FirstOrDefault();
                                    clsCartModel.CustomerId = int.Parse(App.Current.Properties["customerId"].ToString());
                                    clsCartModel.ProviderId = int.Parse(App.Current.Properties["ProviderId"].ToString());
                                    clsCartModel.ItemName = objAppointmentAddOnItemModel.AddonName;
                                    clsCartModel.ItemType = "appointments";
                                    clsCartModel.ItemId = int.Parse(objAppointmentAddOnItemModel.AddonItemId);
                                    clsCartModel.addonId = int.Parse(objAppointmentAddOnItemModel.Id);
                                    clsCartModel.Price = objAppointmentAddOnItemModel.AddonPrice;
                                    clsCartModel.Quantity = 1;
                                    // In this branch SlotNameInput is not assigned by this method,
                                    // so the add-on's slot uses whatever value the field already
                                    // holds.
                                    clsCartModel.Slot = SlotNameInput.ToString("MMM dd yyyy hh:mm tt");
                                    clsCartModel.IsProduct = false;
                                    clsCartModel.IsClass = false;
                                    clsCartModel.IsService = true;
                                    clsCartModel.IsAddOn = true;
                                    clsCartModel.InventoryId = int.Parse(objAppointmentAddOnItemModel.Id);
                                    clsCartModel.LocationId = int.Parse(AppointmentListItemPage.objAppointmentListItemPage.locationId);
                                    clsCartModel.LocationName = AppointmentListItemPage.objAppointmentListItemPage.locationName.ToString();
                                    // Unlike the main entry, this reads the slot page instance
                                    // without a null check. If that page was never created, this
                                    // line throws and the catch ends the save.
                                    clsCartModel.ResourceId = String.IsNullOrEmpty(AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceId.ToString()) ? AppointmentProviderListPage.objAppointmentProviderListPage.providerId : AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceId.ToString();
                                    clsCartModel.ResourceName = String.IsNullOrEmpty(AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceName.ToString()) ? AppointmentProviderListPage.objAppointmentProviderListPage.providerName.ToString() : AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceName.ToString();
                                    if (objAppointmentGroupModel != null)
                                        clsCartModel.ImageName = objAppointmentGroupModel.Image;
                                    else
                                        clsCartModel.ImageName = objAppointmentAddOnItemModel.Image;

                                    clsCartModel.ParentCartId = parentCartId;

                                    var saveCartAddonResponseModel = await _cartBusiness.SavetoCart(App.Current.Properties["CustomerName"].ToString(), App.Current.Properties["apiKey"].ToString(), clsCartModel);
                                    responeMessage = saveCartAddonResponseModel.message;
                                    // A failed add-on stops the remaining service add-ons.
                                    // isSuccess stays true from the main save, so the success path
                                    // still runs while responeMessage holds the failure text.
                                    if (saveCartAddonResponseModel.message.Trim().ToUpper() != "CART ADDED")
                                    {
                                        break;
                                    }
                                    isSuccess = true;
                                }
                            }
                            // Product options are processed even if the service add-on loop
                            // stopped early, because only that loop is broken.
                            if (AppointmentAddOnListPage.objAppointmentAddOnListPage.listProductOptionAddon.Count > 0)
                            {
                                // Shared across iterations like the service add-on model. Id is
                                // reset to 0 and the shipping flag is reset to "0" each time, so
                                // one product's values do not leak into the next.
                                CartModel clsCartModel = new CartModel();
                                foreach (AppointmentProductOptionsItemModel objFeatureonCartProductOptionList in AppointmentAddOnListPage.objAppointmentAddOnListPage.listProductOptionAddon)
                                {
                                    clsCartModel.Id = 0;
                                    clsCartModel.CustomerId = int.Parse(App.Current.Properties["customerId"].ToString());
                                    clsCartModel.ProviderId = int.Parse(App.Current.Properties["ProviderId"].ToString());
                                    clsCartModel.ItemName = objFeatureonCartProductOptionList.AddonName;
                                    clsCartModel.ItemType = "product";
                                    clsCartModel.ItemId = int.Parse(objFeatureonCartProductOptionList.AddonId);
                                    // Product options are sent with ItemType "product" and
                                    // IsProduct true, and their own Quantity and InventoryId are
                                    // parsed from strings.
                                    clsCartModel.Price = double.Parse(objFeatureonCartProductOptionList.AddonPrice.ToString());
                                    clsCartModel.DeliveryPrice = 0;
                                    clsCartModel.Quantity = int.Parse(objFeatureonCartProductOptionList.Quantity);
                                    clsCartModel.IsProduct = true;
                                    clsCartModel.IsClass = false;
                                    clsCartModel.IsService = false;
                                    clsCartModel.IsAddOn = true;
                                    clsCartModel.InventoryId = int.Parse(objFeatureonCartProductOptionList.InventoryId);
                                    clsCartModel.ImageName = objFeatureonCartProductOptionList.Image;
                                    clsCartModel.IsShippingProductsAvaialble = "0";
                                    clsCartModel.ParentCartId = parentCartId;
                                    // The shipping flag becomes "1" only for home delivery,
                                    // ship-to-address or point-of-pickup options; any other option
                                    // keeps the "0" set just above.
                                    if (objFeatureonCartProductOptionList.ShippingOption == (int)ShippingTypeEnum.HOME_DELIVERY || objFeatureonCartProductOptionList.ShippingOption == (int)ShippingTypeEnum.SHIP_TO_ADDRESS || objFeatureonCartProductOptionList.ShippingOption == (int)ShippingTypeEnum.POINT_OF_PICKUP)
                                    {
                                        clsCartModel.IsShippingProductsAvaialble = "1";
                                    }
                                    // Attaches the first address marked DefaultShipping. When none
                                    // is marked, AddressDetailsModel is null.
                                    clsCartModel.AddressDetailsModel = _addressDetailsModelList.Where(x => x.DefaultShipping == true).FirstOrDefault();
                                    var saveCartAddonResponseModel = await _cartBusiness.SavetoCart(App.Current.Properties["CustomerName"].ToString(), App.Current.Properties["apiKey"].ToString(), clsCartModel);

                                    responeMessage = saveCartAddonResponseModel.message;
                                    if (saveCartAddonResponseModel.message.Trim().ToUpper() != "CART ADDED")
                                    {
                                        break;
                                    }
                                    isSuccess = true;
                                }
                            }
                        }
                    }
                    else
                    {

                        // Same price rule as the no-slot branch, but the deposit flag is not set
                        // here.
                        if (AppointmentListPage.objAppointmentListPage != null)
                        {

                            if (AppointmentListPage.objAppointmentListPage.displayPrice > 0)
                            {
                                objCartModel.Price = double.Parse(AppointmentListPage.objAppointmentListPage.serviceCost.ToString());
                            }
                            else
                                objCartModel.Price = 0;
                        }
                        else
                        {
                            objCartModel.Price = 0;
                        }
                        // Each slot is its own cart entry, so quantity is fixed at 1 and the
                        // number of entries equals the number of selected slots.
                        objCartModel.Quantity = 1;

                        if (_selectedAppoinmentItemModel.NewBookingProcess)
                        {
                            // New booking flow: one save per selected slot, reusing objCartModel
                            // and changing only the slot, time zone and resource fields. After the
                            // loop, parentCartId holds the cartId of the last slot that saved, so
                            // every add-on links to that entry.
                            for (int i = 0; i < AppointmentProviderSlotsListPage.objAppointmentProviderSlotsListPage.objuserSelectedSlots.Count; i++)
                            {
                                // Each SelectedDateSlot string holds two date values joined by
                                // "$". The part before it becomes Slot and the part after it
                                // becomes APISlotName. A string without "$" makes list[1] throw,
                                // and an unparsable part makes Convert.ToDateTime throw; both end
                                // in the catch.
                                List<string> list = AppointmentProviderSlotsListPage.objAppointmentProviderSlotsListPage.objuserSelectedSlots[i].SelectedDateSlot.ToString().Split("$").ToList<string>();
                                var slotName = Convert.ToDateTime(list[0]);
                                // The "MMM dd yyyy hh:mm tt" format gives a three-letter month, a
                                // two-digit day, a four-digit year and a 12-hour time with AM or
                                // PM.
                                objCartModel.Slot = slotName.ToString("MMM dd yyyy hh:mm tt");
                                // SlotNameInput is overwritten on each pass, so after the loop it
                                // holds the last slot's API time, which the add-on entries below
                                // use as their Slot.
                                SlotNameInput = Convert.ToDateTime(list[1]);
                                objCartModel.APISlotName = SlotNameInput.ToString("MMM dd yyyy hh:mm tt");
                                objCartModel.TimeZoneName = AppointmentProviderSlotsListPage.objAppointmentProviderSlotsListPage._timeZoneName;
                                objCartModel.ResourceId = AppointmentProviderSlotsListPage.objAppointmentProviderSlotsListPage.objuserSelectedSlots[i].ResourceId;
                                objCartModel.ResourceName = AppointmentProviderSlotsListPage.objAppointmentProviderSlotsListPage.objuserSelectedSlots[i].ResourceName.ToString();

                                var saveCartResponseModel = await _cartBusiness.SavetoCart(App.Current.Properties["CustomerName"].ToString(), App.Current.Properties["apiKey"].ToString(), objCartModel);
                                responeMessage = saveCartResponseModel.message;
                                // The first failed slot stops the loop. Slots already saved remain
                                // in the cart, and isSuccess stays true if any earlier slot
                                // succeeded.
                                if (saveCartResponseModel.message.Trim().ToUpper() != "CART ADDED")
                                {
                                    break;
                                }
                                parentCartId = saveCartResponseModel.cartId;
                                isSuccess = true;
                            }
                        }
                        else
                        {
                            // Older booking flow: the same per-slot save, driven by the slot
                            // page's distinct list and its timeZoneName. The resource comes from
                            // the block near the top instead of from each slot.
                            for (int i = 0; i < AppointmentSlotListNewPage.objAppointmentSlotListNewPage.distinct.Count; i++)
                            {
                                List<string> list = AppointmentSlotListNewPage.objAppointmentSlotListNewPage.distinct[i].ToString().Split("$").ToList<string>();
                                var slotName = Convert.ToDateTime(list[0]);
                                objCartModel.Slot = slotName.ToString("MMM dd yyyy hh:mm tt");
                                SlotNameInput = Convert.ToDateTime(list[1]);
                                objCartModel.APISlotName = SlotNameInput.ToString("MMM dd yyyy hh:mm tt");
                                objCartModel.TimeZoneName = AppointmentSlotListNewPage.objAppointmentSlotListNewPage.timeZoneName;

                                var saveCartResponseModel = await _cartBusiness.SavetoCart(App.Current.Properties["CustomerName"].ToString(), App.Current.Properties["apiKey"].ToString(), objCartModel);
                                responeMessage = saveCartResponseModel.message;
                                if (saveCartResponseModel.message.Trim().ToUpper() != "CART ADDED")
                                {
                                    break;
                                }
                                parentCartId = saveCartResponseModel.cartId;
                                isSuccess = true;
                            }
                        }

                        // Add-ons are saved only when at least one slot entry succeeded and the
                        // add-on page exists.
                        if (isSuccess && AppointmentAddOnListPage.objAppointmentAddOnListPage != null)
                        {
                            if (AppointmentAddOnListPage.objAppointmentAddOnListPage.AddonType == "service" || AppointmentAddOnListPage.objAppointmentAddOnListPage.AddonType == "product")
                            {
                                if (AppointmentAddOnListPage.objAppointmentAddOnListPage.selectedAppointmentsAddOnsModelList.Count > 0)
                                {
                                    CartModel clsCartModel = new CartModel();
                                    foreach (AppointmentAddOnItemModel objAppointmentAddOnItemModel in AppointmentAddOnListPage.objAppointmentAddOnListPage.selectedAppointmentsAddOnsModelList)
                                    {

                                        AppointmentGroupModel objAppointmentGroupModel = AppointmentListPage.objAppointmentListPage._allGroups.Where(c => c.GroupId == int.Parse(objAppointmentAddOnItemModel.AddonItemId)).FirstOrDefault();
                                        clsCartModel.CustomerId = int.Parse(App.Current.Properties["customerId"].ToString());
                                        clsCartModel.ProviderId = int.Parse(App.Current.Properties["ProviderId"].ToString());
                                        clsCartModel.ItemName = objAppointmentAddOnItemModel.AddonName;
                                        clsCartModel.ItemType = "appointments";
                                        clsCartModel.ItemId = int.Parse(objAppointmentAddOnItemModel.AddonItemId);
                                        clsCartModel.addonId = int.Parse(objAppointmentAddOnItemModel.Id);
                                        // The add-on price is converted through its string form
                                        // here, whereas the no-slot branch assigns AddonPrice
                                        // directly.
                                        clsCartModel.Price = double.Parse(objAppointmentAddOnItemModel.AddonPrice.ToString());
                                        clsCartModel.Quantity = 1;
                                        clsCartModel.Slot = SlotNameInput.ToString("MMM dd yyyy hh:mm tt");
                                        clsCartModel.IsProduct = false;
                                        clsCartModel.IsClass = false;
                                        clsCartModel.IsService = true;
                                        clsCartModel.IsAddOn = true;
                                        clsCartModel.InventoryId = int.Parse(objAppointmentAddOnItemModel.Id);
                                        clsCartModel.LocationId = int.Parse(AppointmentListItemPage.objAppointmentListItemPage.locationId);
                                        clsCartModel.LocationName = AppointmentListItemPage.objAppointmentListItemPage.locationName.ToString();
                                        clsCartModel.ResourceId = String.IsNullOrEmpty(AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceId.ToString()) ? AppointmentProviderListPage.objAppointmentProviderListPage.providerId : AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceId.ToString();
                                        clsCartModel.ResourceName = String.IsNullOrEmpty(AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceName.ToString()) ? AppointmentProviderListPage.objAppointmentProviderListPage.providerName.ToString() : AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceName.ToString();
                                        if (objAppointmentGroupModel != null)
                                            clsCartModel.ImageName = objAppointmentGroupModel.Image;
                                        else
                                            clsCartModel.ImageName = objAppointmentAddOnItemModel.Image;

                                        clsCartModel.ParentCartId = parentCartId;

                                        var saveCartAddonResponseModel = await _cartBusiness.SavetoCart(App.Current.Properties["CustomerName"].ToString(), App.Current.Properties["apiKey"].ToString(), clsCartModel);
                                        responeMessage = saveCartAddonResponseModel.message;
                                        // As in the no-slot branch, a failed add-on stops only
                                        // this loop; the product-option loop below still runs.
                                        if (saveCartAddonResponseModel.message.Trim().ToUpper() != "CART ADDED")
                                        {
                                            break;
                                        }
                                        isSuccess = true;
                                    }

                                }
                                if (AppointmentAddOnListPage.objAppointmentAddOnListPage.listProductOptionAddon.Count > 0)
                                {
                                    CartModel clsCartModel = new CartModel();
                                    foreach (AppointmentProductOptionsItemModel objFeatureonCartProductOptionList in AppointmentAddOnListPage.objAppointmentAddOnListPage.listProductOptionAddon)
                                    {
                                        clsCartModel.Id = 0;
                                        clsCartModel.CustomerId = int.Parse(App.Current.Properties["customerId"].ToString());
                                        clsCartModel.ProviderId = int.Parse(App.Current.Properties["ProviderId"].ToString());
                                        clsCartModel.ItemName = objFeatureonCartProductOptionList.AddonName;
                                        clsCartModel.ItemType = "product";
                                        clsCartModel.ItemId = int.Parse(objFeatureonCartProductOptionList.AddonId);
                                        clsCartModel.Price = double.Parse(objFeatureonCartProductOptionList.AddonPrice.ToString());
                                        clsCartModel.DeliveryPrice = 0;
                                        clsCartModel.Quantity = int.Parse(objFeatureonCartProductOptionList.Quantity);
                                        clsCartModel.IsProduct = true;
                                        clsCartModel.IsClass = false;
                                        clsCartModel.IsService = false;
                                        clsCartModel.IsAddOn = true;
                                        clsCartModel.InventoryId = int.Parse(objFeatureonCartProductOptionList.InventoryId);
                                        clsCartModel.ImageName = objFeatureonCartProductOptionList.Image;
                                        clsCartModel.IsShippingProductsAvaialble = "0";
                                        clsCartModel.ParentCartId = parentCartId;
                                        if (objFeatureonCartProductOptionList.ShippingOption == (int)ShippingTypeEnum.HOME_DELIVERY || objFeatureonCartProductOptionList.ShippingOption == (int)ShippingTypeEnum.SHIP_TO_ADDRESS || objFeatureonCartProductOptionList.ShippingOption == (int)ShippingTypeEnum.POINT_OF_PICKUP)
                                        {
                                            clsCartModel.IsShippingProductsAvaialble = "1";
                                        }
                                        // The default shipping address is read through the static
                                        // objAppointmentReviewPage instance rather than this
                                        // instance's own field.
                                        clsCartModel.AddressDetailsModel = objAppointmentReviewPage._addressDetailsModelList.Where(x => x.DefaultShipping == true).FirstOrDefault();
                                        var saveCartAddonResponseModel = await _cartBusiness.SavetoCart(App.Current.Properties["CustomerName"].ToString(), App.Current.Properties["apiKey"].ToString(), clsCartModel);

                                        responeMessage = saveCartAddonResponseModel.message;
                                        if (saveCartAddonResponseModel.message.Trim().ToUpper() != "CART ADDED")
                                        {
                                            break;
                                        }
                                        isSuccess = true;
                                    }
                                }
                            }
                        }

                    }
                }


                // The success path runs if any save succeeded, even when a later add-on failed.
                // The IsCountDownTimerStart property is set to the string "True" for code that
                // reads it elsewhere.
                if (isSuccess)
                {
                    slNext.IsVisible = false;
                    ShowCheckOutPopup();

                  
                    App.Current.Properties["IsCountDownTimerStart"] = "True";
                }
                else
                {
                    // Alerts are chosen by substring in this order: "DUPLICATE", then "PAYMENT",
                    // then the Groupon text. A message that matches none of them, including an
                    // empty one, shows no alert.
                    if (responeMessage.ToUpper().Contains("DUPLICATE"))
                    {
                        AlertPopup popup = new AlertPopup("A", "Same record already there in cart for same service.");
                        popup.Show();
                    }
                    else if (responeMessage.ToUpper().Contains("PAYMENT"))
                    {
                        AlertPopup popup = new AlertPopup("A", "You cannot have two different payment types (Full, Installment or Recurring) in the same cart for checkout.");
                        popup.Show();
                    }

                    else if (responeMessage.ToUpper().Contains("GROUPON SERVICE ITEM CANNOT BE ADDED TO CART"))
                    {
                        AlertPopup popup = new AlertPopup("A", "Groupon Service item can't be added to cart.");
                        popup.Show();
                    }
                }

            }
            catch (Exception ex)
            {
                var err = ex.Message;
            }
        }

        /// <summary>
        /// Opens the checkout success popup titled with the category and the service name. The
        /// category defaults to "Appointment" unless an AppointmentName property exists. The
        /// callback is subscribed before the push so a choice made in the popup reaches
        /// CallbackMethod.
        /// </summary>
        private async void ShowCheckOutPopup()
        {
            string CategoryName = "Appointment";
            if (App.Current.Properties.ContainsKey("AppointmentName"))
            {
                CategoryName = App.Current.Properties["AppointmentName"].ToString();
            }
            CheckoutsuccessPopup popup = new CheckoutsuccessPopup(CategoryName, AppointmentListPage.objAppointmentListPage.serviceName);
            popup.CallbackEvent += (sender, isPopupdone) =>
            {
                CallbackMethod(sender, isPopupdone);
            };
           
            await PopupNavigation.Instance.PushAsync(popup);          
        }

        /// <summary>
        /// Routes after the checkout popup closes. Only a completed popup whose _isContinueShopping
        /// flag is set leads back to browsing: provider "2669" goes to the appointment list, and
        /// every other provider goes to the feature list. Every other outcome opens the cart page.
        /// Each target page is built with business services resolved from App.Resolve at the time
        /// of navigation.
        /// </summary>
        private async void CallbackMethod(object sender, bool isPopupdone)
        {
            if (isPopupdone)
            {
                if (((CheckoutsuccessPopup)sender)._isContinueShopping)
                {
                    if (_providerId == "2669")
                    {
                        await Navigation.PushAsync(new AppointmentListPage(App.Resolve<IAppointmentBusiness>(), App.Resolve<ICartBusiness>()));
                    }
                    else
                    {
                        await Navigation.PushAsync(new FeatureListPage(App.Resolve<IFeatureListBusiness>(),
                        App.Resolve<ICartBusiness>(), false));
                    }
                }
                else
                {
                    await Navigation.PushAsync(new CartPage(App.Resolve<ICartBusiness>()));
                }
            }
            else
            {
                await Navigation.PushAsync(new CartPage(App.Resolve<ICartBusiness>()));
            }
        }

        /// <summary>
        /// _userTapped blocks a second run while this handler is still awaiting navigation, and it
        /// is cleared at the end. When AllowMemberRegistration is set, the handler goes straight to
        /// the person list page. Otherwise the page is pushed when forms or agreements exist, and
        /// again when the list page's initialDepositChk is positive.
        /// </summary>
        private async void Button_Clicked(object sender, EventArgs e)
        {
            if (_userTapped)
                return;
            _userTapped = true;
            if (!_selectedAppoinmentItemModel.AllowMemberRegistration)
            {
                if (_appointmentFormsAgreementsModel != null)
                {
                    // Only checks that either list reference is non-null, not that it has items. A
                    // null _appointmentFormsAgreementsModel, for example before
                    // formsAgreementsBind has finished, skips this push.
                    if (_appointmentFormsAgreementsModel.FormsList != null||_appointmentFormsAgreementsModel.AgreementsList!=null)
                    {
                        await Navigation.PushAsync(new AppointmentPersonListPage(App.Resolve<IAppointmentBusiness>(),
                            App.Resolve<ICartBusiness>(), _selectedAppoinmentItemModel, _appointmentsPurchase.ToString(), _maximumallowedpersonsModel, _maxallowSelected));
                    }
                }


                if (AppointmentListPage.objAppointmentListPage.initialDepositChk > 0)
                {
                    await Navigation.PushAsync(new AppointmentPersonListPage(App.Resolve<IAppointmentBusiness>(),
                     App.Resolve<ICartBusiness>(), _selectedAppoinmentItemModel, _appointmentsPurchase.ToString(), _maximumallowedpersonsModel, _maxallowSelected));
                }
                else if (AppointmentListPage.objAppointmentListPage.initialDepositChk > 1)
                {
                    saveCartDetails();
                }
            }
            else
            {
                await Navigation.PushAsync(new AppointmentPersonListPage(App.Resolve<IAppointmentBusiness>(),
                            App.Resolve<ICartBusiness>(), _selectedAppoinmentItemModel, _appointmentsPurchase.ToString(), _maximumallowedpersonsModel, _maxallowSelected));

            }
            _userTapped = false;
        }

        /// <summary>
        /// Fetches the forms and agreements for the current service and stores them in
        /// _appointmentFormsAgreementsModel, which Button_Clicked reads. The query string carries
        /// the customer id, the service id from the list page and itemType "appointment". Because
        /// the method is async void, callers cannot wait for it. If the call throws, the field
        /// keeps its previous value.
        /// </summary>
        private async void formsAgreementsBind()
        {
            try
            {
                _appointmentFormsAgreementsModel = await _appointmentBusiness.GetFromsAgreementsByAppointmentItemId(App.Current.Properties["CustomerName"].ToString(), App.Current.Properties["apiKey"].ToString(),
                    "&customerId=" + App.Current.Properties["customerId"].ToString() + "&itemId=" + AppointmentListPage.objAppointmentListPage.serviceId + "&itemType=appointment");
            }
            catch(Exception ex)
            {
                var e = ex.Message;
            }
        }

        /// <summary>
        /// Shows the list page's full service description in a popup with the title "Description".
        /// </summary>
        private async void MoreLabel_Tapped(object sender, EventArgs e)
        {
             DescriptionPopup descriptionPopup = new DescriptionPopup(AppointmentListPage.objAppointmentListPage.description, "Description");
              await PopupNavigation.Instance.PushAsync(descriptionPopup);
        }
    }
}
