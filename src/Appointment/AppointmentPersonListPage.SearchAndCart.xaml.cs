/*
 * Handles choosing the person an appointment is for and adding the booking to the cart. Whenever
 * the search text changes, the member list is fetched again through _appointmentBusiness, filtered
 * by first name and bound to PersonList. Row taps and the add and check images keep at most one
 * member's IsSelected flag set, and copy that choice into memberId and _someoneelseTapped.
 * saveCartDetails reads memberId together with static instances of earlier booking pages to build
 * a CartModel. It sends that model once, or once per chosen slot, through _cartBusiness, then
 * shows a checkout popup or an alert based on the server's reply.
 */
namespace BaseXamarinApp.Views.Appointment
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using BaseXamarinApp.Business;
    using BaseXamarinApp.Model;
    using BaseXamarinApp.Views.PopUp;
    using Rg.Plugins.Popup.Extensions;
    using Unity;
    using Xamarin.Essentials;
    using Xamarin.Forms;

    public partial class AppointmentPersonListPage : Xamarin.Forms.ContentPage
    {
        /// <summary>
        /// Bind Results to Appoinment List
        /// </summary>
        /// <param name="searchText"></param>
        private void BindFilterResultstoPersonList(string searchText = "")
        {
            try
            {
                // Starts empty so a search that matches nobody still binds an empty list and shows
                // the no-records message.
                List<FamilyMembersModel> personItemModel = new List<FamilyMembersModel>();
                if (!string.IsNullOrEmpty(searchText))
                {
                    // The match ignores case because both sides are lowered, and it can hit
                    // anywhere in the name: "an" matches both "Anna" and "Dan". Last names are not
                    // searched.
                    foreach (var appointmentItem in _appointmentPersonItemModelList.Where(i => i.FirstName.ToLower().Contains(searchText.ToLower())))
                    {
                        personItemModel.Add(appointmentItem);
                    }
                }
                else
                {
                    // With no search text the full list itself is bound, not a copy, so later flag
                    // changes on _appointmentPersonItemModelList show up in the same source.
                    personItemModel = _appointmentPersonItemModelList;
                }

                PersonList.ItemsSource = personItemModel;

                // The message is driven only by the count of what was bound, so an empty server
                // reply and a search with no matches look the same.
                if (personItemModel.Count() == 0)
                {
                    noRecordsMessage.IsVisible = true;
                }
                else
                {
                    noRecordsMessage.IsVisible = false;
                }
            }
            catch (Exception exception)
            {
                // The exception is swallowed, so a failed filter leaves the list and the message
                // as they were.
                var message = exception.Message;
            }
        }

        /// <summary>
        /// Search bar value changes event procedure to filter the result
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // The text is read from the sender at run time, so the same handler works for any
                // SearchBar wired to it.
                var searchText = ((SearchBar)sender).Text;
                // The field is emptied before the await, so any handler that runs while the
                // request is pending sees an empty member list.
                _appointmentPersonItemModelList = new List<FamilyMembersModel>();
                this.AppointmentPersonListLoader.IsRunning = true;
                this.AppointmentPersonListLoader.IsVisible = true;
                // The loader is turned off in the finally block below once the reload ends.
                _appointmentPersonItemModelList = (await _appointmentBusiness.GetFamilyMembersList(_username, _apiKey, "&customerId=" + _customerId)).ToList();
                // Filtering is local and runs on the fresh list, so every keystroke costs one
                // server call followed by a first-name filter.
                BindFilterResultstoPersonList(searchText);
            }
            catch (Exception exception)
            {
                var message = exception.Message;
            }
            finally
            {
                this.AppointmentPersonListLoader.IsRunning = false;
                this.AppointmentPersonListLoader.IsVisible = false;
            }
        }

        /// <summary>
        /// get selected item from list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PersonList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing SelectedItem at the end of this handler raises ItemSelected again with
            // null, and this return ends that second call.
            if (e.SelectedItem == null)
                return;

            var item = e.SelectedItem as FamilyMembersModel;

            // The old flag is saved first because the next line clears every flag, including this
            // member's.
            bool wasSelected = item.IsSelected;
            // Select is lazy, so the trailing ToList forces the assignments to run; without it no
            // flag would change.
            _appointmentPersonItemModelList.Where(w => w.IsSelected == true).Select(w => w.IsSelected = false).ToList();
            // Flips the tapped member's flag, so tapping an already selected member leaves nobody
            // selected. This runs after the clear above, so it reads the flag saved before the
            // clear.
            _appointmentPersonItemModelList.Where(w => w.Id == item.Id).Select(w => w.IsSelected = !wasSelected).ToList();
            // A new sorted list is assigned so the ListView rebinds its rows and shows the changed
            // flags. It replaces any search filter with the full list ordered by Sequence.
            PersonList.ItemsSource = _appointmentPersonItemModelList.OrderBy(c => c.Sequence).ToList();

            // item is the same object that sits in the list, so this reads the flag set above.
            // Tapping an unselected member with Id 7 gives memberId "7" and _someoneelseTapped
            // true; tapping it again gives "" and false.
            if (item.IsSelected)
            {
                memberId = item.Id.ToString();
                _someoneelseTapped = true;
            }
            else
            {
                memberId = "";
                _someoneelseTapped = false;
            }
            //unselect selected list item after checking seleced item 
            ((ListView)sender).SelectedItem = null;
        }

        /// <summary>
        /// Deselects the tapped person and refreshes the person list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkBtnSomeoneElse_Clicked(object sender, EventArgs e)
        {
            // The image sits inside a row, so its BindingContext is that row's FamilyMembersModel.
            var content = (Image)sender;
            var obj = ((FamilyMembersModel)content.BindingContext);
            // Only this member is cleared, and its flag was the only one set, so afterwards no
            // member is selected.
            obj.IsSelected = false;
            // With memberId empty, a later saveCartDetails fails when it parses the id and ends in
            // the error popup.
            memberId = "";
            _someoneelseTapped = false;
            // The rows are rebound from the full list in Sequence order, the same as after a row
            // tap.
            PersonList.ItemsSource = _appointmentPersonItemModelList.OrderBy(c => c.Sequence).ToList();
        }

        /// <summary>
        /// Selects the tapped person as the appointment member and refreshes the person list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void addBtnSelfSomeoneElse_Clicked(object sender, EventArgs e)
        {
            var content = (Image)sender;
            var guestItem = (FamilyMembersModel)content.BindingContext;
            _appointmentPersonItemModelList.Where(w => w.IsSelected = true).Select(w => w.IsSelected = false).ToList();
            // The tapped row's model is the same object held in _appointmentPersonItemModelList,
            // so the rebind below shows it as selected.
            guestItem.IsSelected = true;
            _someoneelseTapped = true;
            // memberId stores the id as text, and saveCartDetails parses it back to an int.
            memberId = guestItem.Id.ToString();
            PersonList.ItemsSource = _appointmentPersonItemModelList.OrderBy(c => c.Sequence).ToList();
        }

        /// <summary>
        /// Below is the logic to insert list of selected slots into cart in a loop, one slot at a time.
        /// </summary>
        private async void saveCartDetails()
        {
            try
            {
                bool isSuccess = false;
                string message = string.Empty;
                CartModel _cartModel = new CartModel();
                // Nothing is saved and no popup appears unless the chosen service id converts to a
                // positive number. A non-numeric id throws here and reaches the error popup.
                if (AppointmentListPage.objAppointmentListPage.serviceId != null && Convert.ToInt32(AppointmentListPage.objAppointmentListPage.serviceId) > 0)
                {
                    _cartModel.Id = 0;
                    // Application properties are read by key, so a missing key throws and ends in
                    // the generic error popup.
                    _cartModel.CustomerId = int.Parse(Xamarin.Forms.Application.Current.Properties["customerId"].ToString());
                    _cartModel.ItemName = AppointmentListPage.objAppointmentListPage.serviceName.ToString();
                    _cartModel.ItemType = "appointments";
                    _cartModel.ItemId = int.Parse(AppointmentListPage.objAppointmentListPage.serviceId);
                    _cartModel.LocationId = int.Parse(AppointmentListItemPage.objAppointmentListItemPage.locationId);
                    _cartModel.LocationName = AppointmentListItemPage.objAppointmentListItemPage.locationName.ToString();
                    _cartModel.ProviderId = int.Parse(Xamarin.Forms.Application.Current.Properties["ProviderId"].ToString());
                    // The resource is fixed here only for the older booking flow. The new flow
                    // sets ResourceId and ResourceName again for each slot inside the loop below.
                    if (!_selectedAppoinmentItemModel.NewBookingProcess)
                    {
                        if (AppointmentSlotListNewPage.objAppointmentSlotListNewPage == null)
                        {
                            _cartModel.ResourceId = AppointmentProviderListPage.objAppointmentProviderListPage.providerId;
                            _cartModel.ResourceName = AppointmentProviderListPage.objAppointmentProviderListPage.providerName.ToString();
                        }
                        else
                        {
                            // If the slot page has no resource id, the provider page's id is used
                            // instead. The name on the next line falls back in the same way.
                            _cartModel.ResourceId = string.IsNullOrEmpty(AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceId.ToString()) ? AppointmentProviderListPage.objAppointmentProviderListPage.providerId : AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceId.ToString();
                            _cartModel.ResourceName = string.IsNullOrEmpty(AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceName?.ToString()) ? AppointmentProviderListPage.objAppointmentProviderListPage.providerName.ToString() : AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceName.ToString();
                        }
                    }
                    _cartModel.IsService = true;
                    // The group flag is sent as the text "1" or "0", not as a bool.
                    _cartModel.IsGroupOnService = AppointmentListItemPage.objAppointmentListItemPage._isGroupOn ? "1" : "0";
                    _cartModel.ImageName = AppointmentListPage.objAppointmentListPage.imageUrl;
                    // memberId must hold a number here; an empty id makes int.Parse throw, and the
                    // catch below ends the save with an error popup.
                    _cartModel.MemberId = int.Parse(memberId.ToString());
                    _cartModel.AdditionalPrice = _selectedAppoinmentItemModel.AdditionalPersonPrice;
                    _cartModel.AdditionalPersonBeNamed = _selectedAppoinmentItemModel.AdditionalPersonBeNamed;
                    _cartModel.AdditionalPersonmaxallow = _maxallowSelected;
                    _cartModel.AdvanceBooking = _selectedAppoinmentItemModel.AdvanceBooking;
                    _cartModel.AdvanceBookingFee = _selectedAppoinmentItemModel.AdvanceBookingFee;
                    _cartModel.AdditionalPersonFromOnline = _selectedAppoinmentItemModel.AdditionalPersonFromOnline;

                    // When no slot was picked, one cart item is sent with the purchase count as
                    // its quantity and no slot or time-zone fields.
                    if (_selectedAppoinmentItemModel.NoSlotSelection)
                    {
                        // A price is sent only when the service page shows one; otherwise the item
                        // is added at 0.
                        if (AppointmentListPage.objAppointmentListPage != null && AppointmentListPage.objAppointmentListPage.displayPrice > 0)
                        {
                            var servicePrice = double.Parse(AppointmentListPage.objAppointmentListPage.serviceCost.ToString());
                            _cartModel.Price = servicePrice;

                            // When both full payment and initial deposit are on, the item is sent
                            // as full payment. A deposit alone sets initialDeposit true, and when
                            // neither is on, CartModel's own value is left unchanged.
                            if (_selectedAppoinmentItemModel.FullPaymentChk > 0 && _selectedAppoinmentItemModel.InitialDepositChk > 0)
                            {
                                _cartModel.initialDeposit = false;
                            }
                            else
                            {
                                if (_selectedAppoinmentItemModel.InitialDepositChk > 0)
                                {
                                    _cartModel.initialDeposit = true;
                                }
                            }
                        }
                        else
                        {
                            _cartModel.Price = 0;
                        }

                        _cartModel.Quantity = _appointmentsPurchase;
                        var saveResult = await _cartBusiness.SavetoCart(Xamarin.Forms.Application.Current.Properties["CustomerName"].ToString(), Xamarin.Forms.Application.Current.Properties["apiKey"].ToString(), _cartModel);
                        message = saveResult.message;
                        // The reply is trimmed and upper-cased before the compare, so " Cart Added
                        // " counts as success. A null message throws and reaches the error popup.
                        if (saveResult.message.Trim().ToUpper() != "CART ADDED")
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
                            _cartModel.Price = double.Parse(AppointmentListPage.objAppointmentListPage.serviceCost.ToString());

                            if (_selectedAppoinmentItemModel.FullPaymentChk > 0 && _selectedAppoinmentItemModel.InitialDepositChk > 0)
                            {
                                _cartModel.initialDeposit = false;
                            }
                            else
                            {
                                if (_selectedAppoinmentItemModel.InitialDepositChk > 0)
                                {
                                    _cartModel.initialDeposit = true;
                                }
                            }
                        }
                        else
                        {
                            _cartModel.Price = 0;
                        }

                        // Each slot becomes its own cart line with quantity 1.
                        _cartModel.Quantity = 1;

                        // Package fields are sent only when the packages popup exists and its
                        // dontReedem text is exactly "Reedem". The compare is case-sensitive.
                        if (PackagesListPopupView.objPackagesListPopupView != null && PackagesListPopupView.objPackagesListPopupView.dontReedem == "Reedem")
                        {
                            _cartModel.PackageEnrollmentId = PackagesListPopupView.objPackagesListPopupView.packageEnrollmentId;
                            _cartModel.PackageItemId = PackagesListPopupView.objPackagesListPopupView.packageItemId;
                        }

                        // The new flow takes its slots from the provider slots page, where each
                        // slot carries its own resource. The older flow takes them from the
                        // distinct list on the slot list page.
                        if (_selectedAppoinmentItemModel.NewBookingProcess)
                        {
                            for (int i = 0; i < AppointmentProviderSlotsListPage.objAppointmentProviderSlotsListPage.objuserSelectedSlots.Count; i++)
                            {
                                // Each slot string holds two date-times joined by "$": the first
                                // is the shown start and the second is the name the API expects. A
                                // string without a "$" makes the index below throw.
                                List<string> slotParts = AppointmentProviderSlotsListPage.objAppointmentProviderSlotsListPage.objuserSelectedSlots[i].SelectedDateSlot.ToString().Split("$").ToList();

                                // Convert.ToDateTime parses with the current culture. Both values
                                // are then rewritten as a short month name, a two-digit day, the
                                // year and a 12-hour time with AM or PM.
                                SlotNameInput = Convert.ToDateTime(slotParts[0]);
                                _cartModel.Slot = SlotNameInput.ToString("MMM dd yyyy hh:mm tt");

                                SlotNameInput = Convert.ToDateTime(slotParts[1]);
                                _cartModel.APISlotName = SlotNameInput.ToString("MMM dd yyyy hh:mm tt");
                                _cartModel.TimeZoneName = AppointmentProviderSlotsListPage.objAppointmentProviderSlotsListPage._timeZoneName;

                                _cartModel.ResourceId = AppointmentProviderSlotsListPage.objAppointmentProviderSlotsListPage.objuserSelectedSlots[i].ResourceId;
                                _cartModel.ResourceName = AppointmentProviderSlotsListPage.objAppointmentProviderSlotsListPage.objuserSelectedSlots[i].ResourceName.ToString();

                                // The same _cartModel object is sent on every pass, with only the
                                // slot, time-zone and resource fields replaced each time.
                                if (myAdditionalPeopleList != null && myAdditionalPeopleList.Count > 0)
                                {
                                    _cartModel.AdditionalAppointments = myAdditionalPeopleList;
                                }
                                var saveResult = await _cartBusiness.SavetoCart(Xamarin.Forms.Application.Current.Properties["CustomerName"].ToString(), Xamarin.Forms.Application.Current.Properties["apiKey"].ToString(), _cartModel);
                                message = saveResult.message;
                                // The first reply that is not "CART ADDED" stops the loop, and its
                                // message decides which alert is shown. Slots saved before it stay
                                // in the cart, and isSuccess is set back to false.
                                if (saveResult.message.Trim().ToUpper() != "CART ADDED")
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
                        else
                        {
                            // If this list (or the new flow's slot list) is empty, no request is
                            // sent, isSuccess stays false and message stays empty, so no alert
                            // appears.
                            for (int i = 0; i < AppointmentSlotListNewPage.objAppointmentSlotListNewPage.distinct.Count; i++)
                            {
                                List<string> slotParts = AppointmentSlotListNewPage.objAppointmentSlotListNewPage.distinct[i].ToString().Split("$").ToList();

                                DateTime slotStart = Convert.ToDateTime(slotParts[0]);
                                _cartModel.Slot = slotStart.ToString("MMM dd yyyy hh:mm tt");

                                DateTime apiSlot = Convert.ToDateTime(slotParts[1]);
                                _cartModel.APISlotName = apiSlot.ToString("MMM dd yyyy hh:mm tt");
                                _cartModel.TimeZoneName = AppointmentSlotListNewPage.objAppointmentSlotListNewPage.timeZoneName;

                                if (myAdditionalPeopleList != null && myAdditionalPeopleList.Count > 0)
                                {
                                    _cartModel.AdditionalAppointments = myAdditionalPeopleList;
                                }
                                var saveResult = await _cartBusiness.SavetoCart(Xamarin.Forms.Application.Current.Properties["CustomerName"].ToString(), Xamarin.Forms.Application.Current.Properties["apiKey"].ToString(), _cartModel);
                                message = saveResult.message;
                                // Same stop-on-first-failure rule as the new-flow loop above.
                                if (saveResult.message.Trim().ToUpper() != "CART ADDED")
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

                    // Success opens the checkout popup, stores the countdown flag as the text
                    // "True" in the application properties, and sets backButton.
                    if (isSuccess)
                    {
                        ShowCheckOutPopup();
                        Xamarin.Forms.Application.Current.Properties["IsCountDownTimerStart"] = "True";
                        backButton = true;
                    }
                    else
                    {
                        // Replies are matched by substring in this order, so a message holding
                        // both "DUPLICATE" and "PAYMENT" shows the duplicate alert. Any other
                        // failure text shows no alert.
                        if (message.ToUpper().Contains("DUPLICATE"))
                        {
                            AlertPopup alertpopup = new AlertPopup("A", "Same record already there in cart for same service.", false, 140, 100);
                            alertpopup.Show();
                        }
                        else if (message.ToUpper().Contains("PAYMENT"))
                        {
                            AlertPopup alertpopup = new AlertPopup("A", "You cannot have two different payment types (Full, Installment or Recurring) in the same cart for checkout.", false, 140, 100);
                            alertpopup.Show();
                        }
                        else if (message.ToUpper().Contains("GROUPON SERVICE ITEM CANNOT BE ADDED TO CART"))
                        {
                            AlertPopup alertpopup = new AlertPopup("A", "Groupon Service item can't be added to cart.", false, 140, 100);
                            alertpopup.Show();
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // The exception text is discarded, and the user sees one generic alert whatever
                // failed.
                var e = exception.Message;
                AlertPopup alertpopup = new AlertPopup("A", "Error while adding to cart...", false, 140, 100);
                alertpopup.Show();
            }
        }
    }
}
