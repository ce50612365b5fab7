/*
 * Builds a cart entry for the chosen appointment service, sends it to the cart service once per
 * selected slot (or once in total when no slot is needed), and then reacts to the server's reply
 * text. Nearly every input comes from static instances of the booking pages (service list,
 * location item, provider, slot lists, packages popup) and from Application.Current.Properties, so
 * those pages must already have set their fields before this runs. One CartModel object is reused
 * for all calls, with only slot, time zone and resource fields changed between them. A call counts
 * as a success only when the reply is "CART ADDED" after trimming and upper-casing, and other
 * replies pick an alert by keyword.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Common;
using BaseXamarinApp.Model;
using BaseXamarinApp.Views.Appointment;
using BaseXamarinApp.Views.PopUp;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.FamilyMember
{
    public partial class MySelfandSomeoneElse : ContentPage
    {
        #region Methods
        /// <summary>
        /// Being async void, callers cannot await it or see its errors. Everything ends inside the
        /// method in a popup, an alert or the catch block.
        /// </summary>
        async void saveCartDetails()
        {
            try
            {
                // isSuccess starts false and msg empty, so if a slot list has zero items no call
                // is made, and none of the closing branches fire and nothing is shown.
                bool isSuccess = false;
                string msg = string.Empty;
                CartModel cartModel = new CartModel();

                // Runs only when serviceId is set and converts to a number above zero. A
                // non-numeric serviceId makes Convert.ToInt32 throw, and the catch below ends the
                // method.
                if (AppointmentListPage.objAppointmentListPage.serviceId != null && Convert.ToInt32(AppointmentListPage.objAppointmentListPage.serviceId)>0)
                {
                    cartModel.Id = 0;
                    // Reading a missing key from Application.Current.Properties throws, as does
                    // int.Parse on non-numeric text, and both land in the catch block.
                    cartModel.CustomerId = int.Parse(Application.Current.Properties["customerId"].ToString());
                    cartModel.ItemName = AppointmentListPage.objAppointmentListPage.serviceName.ToString();
                    cartModel.ItemType = "appointments";
                    cartModel.ItemId = int.Parse(AppointmentListPage.objAppointmentListPage.serviceId);
                    cartModel.LocationId = int.Parse(AppointmentListItemPage.objAppointmentListItemPage.locationId);
                    cartModel.LocationName = AppointmentListItemPage.objAppointmentListItemPage.locationName.ToString();
                    cartModel.ProviderId = int.Parse(Application.Current.Properties["ProviderId"].ToString());

                    // Resource fields are filled here only for the older booking flow. The new
                    // flow sets ResourceId and ResourceName per slot inside its loop.
                    if (!_selectedAppoinmentItemModel.NewBookingProcess)
                    {
                        // With no slot list page instance, the provider page's id and name are
                        // used as they are.
                        if (AppointmentSlotListNewPage.objAppointmentSlotListNewPage == null)
                        {
                            cartModel.ResourceId = AppointmentProviderListPage.objAppointmentProviderListPage.providerId;
                            cartModel.ResourceName = AppointmentProviderListPage.objAppointmentProviderListPage.providerName.ToString();
                        }
                        else
                        {
                            // Each field falls back to the provider page's value when the slot
                            // page's value is empty. The name check uses ?. so a null resourceName
                            // also falls back.
                            cartModel.ResourceId = string.IsNullOrEmpty(AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceId.ToString()) ? AppointmentProviderListPage.objAppointmentProviderListPage.providerId : AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceId.ToString();
                            cartModel.ResourceName = string.IsNullOrEmpty(AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceName?.ToString()) ? AppointmentProviderListPage.objAppointmentProviderListPage.providerName.ToString() : AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceName.ToString();
                        }
                    }
                    cartModel.IsService = true;
                    // The group flag is sent as the string "1" or "0", not as a bool.
                    cartModel.IsGroupOnService = AppointmentListItemPage.objAppointmentListItemPage._isGroupOn == true ? "1" : "0";
                    cartModel.ImageName = AppointmentListPage.objAppointmentListPage.imageUrl;
                    cartModel.MemberId = int.Parse(memberId.ToString());
                    cartModel.AdditionalPrice = _selectedAppoinmentItemModel.AdditionalPersonPrice;
                    cartModel.AdditionalPersonBeNamed = _selectedAppoinmentItemModel.AdditionalPersonBeNamed;
                    cartModel.AdditionalPersonmaxallow = _maxallowSelected;
                    cartModel.AdvanceBooking = _selectedAppoinmentItemModel.AdvanceBooking;
                    cartModel.AdvanceBookingFee = _selectedAppoinmentItemModel.AdvanceBookingFee;
                    cartModel.AdditionalPersonFromOnline = _selectedAppoinmentItemModel.AdditionalPersonFromOnline;
                    // A service without slot selection is sent in one call, with quantity
                    // _appointmentsPurchase and no Slot, APISlotName or time zone.
                    if (_selectedAppoinmentItemModel.NoSlotSelection == true)
                    {
                        // Price is taken from serviceCost only when displayPrice is above zero.
                        // Otherwise it is 0 and the deposit flag is not touched.
                        if (AppointmentListPage.objAppointmentListPage != null && AppointmentListPage.objAppointmentListPage.displayPrice > 0)
                        {
                            double serviceCost = double.Parse(AppointmentListPage.objAppointmentListPage.serviceCost.ToString());
                            cartModel.Price = serviceCost;
                            // With both checks above zero, full payment wins and initialDeposit is
                            // false. With only InitialDepositChk above zero it is true. With
                            // neither, the flag keeps its model default. Example: FullPaymentChk 1
                            // and InitialDepositChk 1 give false.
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
                        {
                            cartModel.Price = 0;
                        }

                        cartModel.Quantity = _appointmentsPurchase;
                        SaveCartResponseModel res = await _cartBusiness.SavetoCart(Application.Current.Properties["CustomerName"].ToString(), Application.Current.Properties["apiKey"].ToString(), cartModel);
                        msg = res.message;
                        // Trim and ToUpper make " Cart added " match, while any other text,
                        // including messages that merely contain the phrase, counts as failure.
                        if (res.message.Trim().ToUpper() != "CART ADDED")
                        {
                            isSuccess = false;
                        }
                        else
                        {
                            isSuccess = true;
                        }
                    }
                    else
                    {
                        if (AppointmentListPage.objAppointmentListPage != null && AppointmentListPage.objAppointmentListPage.displayPrice > 0)
                        {
                            cartModel.Price = double.Parse(AppointmentListPage.objAppointmentListPage.serviceCost.ToString());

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
                        {
                            cartModel.Price = 0;
                        }
                        // Each slot becomes its own cart row, so the quantity here is always 1 per
                        // call.
                        cartModel.Quantity = 1;

                        // Package ids are attached only when the packages popup exists and its
                        // dontReedem field is exactly "Reedem".
                        if (PackagesListPopupView.objPackagesListPopupView != null && PackagesListPopupView.objPackagesListPopupView.dontReedem == "Reedem")
                        {
                            cartModel.PackageEnrollmentId = PackagesListPopupView.objPackagesListPopupView.packageEnrollmentId;
                            cartModel.PackageItemId = PackagesListPopupView.objPackagesListPopupView.packageItemId;
                        }
                        // The new flow reads slots and per-slot resources from the provider slots
                        // page. The older flow reads the distinct list on the slot list page and
                        // keeps the resource chosen earlier.
                        if (_selectedAppoinmentItemModel.NewBookingProcess) 
                        {
                            for (int i = 0; i < AppointmentProviderSlotsListPage.objAppointmentProviderSlotsListPage.objuserSelectedSlots.Count; i++)
                            {

                                // Each selected slot is one string holding two date texts joined
                                // by '$'. The first part becomes Slot and the second becomes
                                // APISlotName, both reformatted as "MMM dd yyyy hh:mm tt". A
                                // string without '$' throws at slotParts[1].
                                List<string> slotParts = AppointmentProviderSlotsListPage.objAppointmentProviderSlotsListPage.objuserSelectedSlots[i].SelectedDateSlot.ToString().Split("$").ToList();
                                DateTime slotStart = Convert.ToDateTime(slotParts[0]);
                                cartModel.Slot = slotStart.ToString("MMM dd yyyy hh:mm tt");
                                // SlotNameInput is a field rather than a local, so the last parsed
                                // second date stays on the page after the method ends.
                                SlotNameInput = Convert.ToDateTime(slotParts[1]);
                                cartModel.APISlotName = SlotNameInput.ToString("MMM dd yyyy hh:mm tt");
                                cartModel.TimeZoneName = AppointmentProviderSlotsListPage.objAppointmentProviderSlotsListPage._timeZoneName;
                                cartModel.ResourceId = AppointmentProviderSlotsListPage.objAppointmentProviderSlotsListPage.objuserSelectedSlots[i].ResourceId;
                                cartModel.ResourceName = AppointmentProviderSlotsListPage.objAppointmentProviderSlotsListPage.objuserSelectedSlots[i].ResourceName.ToString();
                                // AdditionalAppointments is assigned only for a non-empty list.
                                // Otherwise the model keeps whatever it had, which on a fresh
                                // model is its default.
                                if (myAdditionalPeopleList != null && myAdditionalPeopleList.Count > 0)
                                {
                                    cartModel.AdditionalAppointments = myAdditionalPeopleList;
                                }

                                // Each awaited call finishes before the next slot is prepared, so
                                // the shared cartModel is not changed while a request is using it.
                                SaveCartResponseModel cartResponse = await _cartBusiness.SavetoCart(Application.Current.Properties["CustomerName"].ToString(), Application.Current.Properties["apiKey"].ToString(), cartModel);
                                msg = cartResponse.message;
                                if (cartResponse.message.Trim().ToUpper() != "CART ADDED")
                                {
                                    // The first refusal stops the remaining slots. Slots already
                                    // added stay in the cart, and isSuccess is set back to false.
                                    isSuccess = false;
                                    break;
                                }
                                else
                                {
                                    isSuccess = true;
                                }
                            }

                        }
                        else
                        {
                            // Items here use the same two-part '$' format as the new flow, and an
                            // item without '$' throws at slotParts[1] as well.
                            for (int i = 0; i < AppointmentSlotListNewPage.objAppointmentSlotListNewPage.distinct.Count; i++)
                            {

                                List<string> slotParts = AppointmentSlotListNewPage.objAppointmentSlotListNewPage.distinct[i].ToString().Split("$").ToList();
                                DateTime slotStart = Convert.ToDateTime(slotParts[0]);
                                cartModel.Slot = slotStart.ToString("MMM dd yyyy hh:mm tt");
                                DateTime apiSlot = Convert.ToDateTime(slotParts[1]);
                                cartModel.APISlotName = apiSlot.ToString("MMM dd yyyy hh:mm tt");
                                // The time zone comes from the slot list page, while ResourceId
                                // and ResourceName stay as set near the top of the method.
                                cartModel.TimeZoneName = AppointmentSlotListNewPage.objAppointmentSlotListNewPage.timeZoneName;
                                if (myAdditionalPeopleList != null && myAdditionalPeopleList.Count > 0)
                                {
                                    cartModel.AdditionalAppointments = myAdditionalPeopleList;
                                }

                                SaveCartResponseModel cartResponse = await _cartBusiness.SavetoCart(Application.Current.Properties["CustomerName"].ToString(), Application.Current.Properties["apiKey"].ToString(), cartModel);
                                msg = cartResponse.message;
                                // As in the other loop, the first refusal stops the rest and
                                // leaves earlier slots in the cart.
                                if (cartResponse.message.Trim().ToUpper() != "CART ADDED")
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
                    // On success the checkout popup opens, the string "True" is stored under
                    // IsCountDownTimerStart, and backButton is set to true.
                    if (isSuccess)
                    {
                        ShowCheckOutPopup();
                        Application.Current.Properties["IsCountDownTimerStart"] = "True";
                        backButton = true;
                    }
                    else if (msg.ToUpper().Contains("DUPLICATE"))
                    {
                        // The checks run in order and the first keyword found wins. After a broken
                        // loop only the last reply decides which alert appears.
                        AlertPopup _objAlertPopup = new AlertPopup("A", "Same record already there in cart for same service.", false, 140, 100);
                        _objAlertPopup.Show();
                    }
                    else if (msg.ToUpper().Contains("PAYMENT"))
                    {
                        // "PAYMENT" is matched anywhere in the reply, so any failure text holding
                        // that word shows this alert.
                        AlertPopup _objAlertPopup = new AlertPopup("A", "You cannot have two different payment types (Full, Installment or Recurring) in the same cart for checkout.", false, 140, 100);
                        _objAlertPopup.Show();
                    }
                    else if(msg.ToUpper().Contains("GROUPON SERVICE ITEM CANNOT BE ADDED TO CART"))
                    {
                        // The full phrase must appear in the reply. A failure that matches none of
                        // these three keywords shows nothing to the user.
                        AlertPopup _objAlertPopup = new AlertPopup("A", "Groupon Service item can't be added to cart.", false, 140, 100);
                        _objAlertPopup.Show();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, from parsing, a missing property or the cart call, ends the
                // method here. The message is kept only in this local and nothing is shown.
                var merr = ex.Message;
            }
        }
        #endregion
    }
}
