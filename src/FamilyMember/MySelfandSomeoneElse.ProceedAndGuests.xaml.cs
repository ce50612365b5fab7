/*
 * Handles the page where a customer chooses who a class booking is for: themselves, family
 * members, or named guests. The proceed handler checks that a choice was made and asks the
 * family-members business layer whether those members are already enrolled. It then applies seat
 * and wait-list limits, stores the selected members on _classItemModel and opens either the forms
 * page or the review page. A separate additional-people section uses maxallowedList as a cap and
 * adds family members or server-saved guests to myAdditionalPeopleList, which is re-bound to
 * SeladditionalPeople after each change. Several handlers share the _userTapped flag to stop a
 * second tap from starting another navigation while one is awaited.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using BaseXamarinApp.Views.Appointment;
using BaseXamarinApp.Common;
using BaseXamarinApp.Views.Class;
using BaseXamarinApp.Views.PopUp;
using Newtonsoft.Json;
using PCLAppConfig;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Unity;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace BaseXamarinApp.Views.FamilyMember
{
    public partial class MySelfandSomeoneElse : ContentPage
    {
        #region CheckOut
        async void ShowCheckOutPopup()
        {
            // Falls back to the title "Appointment" unless the application properties hold an
            // "AppointmentName" entry.
            string AppointmentName = "Appointment";
            if (Xamarin.Forms.Application.Current.Properties.ContainsKey("AppointmentName"))
            {
                AppointmentName = Xamarin.Forms.Application.Current.Properties["AppointmentName"].ToString();
            }

            // The service name is read through the static
            // AppointmentListPage.objAppointmentListPage, so that field must be non-null when this
            // runs or a NullReferenceException is thrown.
            var popUp = new CheckoutsuccessPopup(AppointmentName, AppointmentListPage.objAppointmentListPage.serviceName);
            // The popup reports back through CallbackEvent, and the popup itself arrives as
            // sender; CallbackMethod depends on that.
            popUp.CallbackEvent += (sender, isPopupdone) =>
            {
                CallbackMethod(sender, isPopupdone);
            };
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popUp);
        }

        /// <summary>
        /// Routes after the checkout popup closes. Only a finished popup with _isContinueShopping
        /// set goes back to browsing, to AppointmentListPage for provider "2669" and to
        /// FeatureListPage for any other provider. Every other outcome, including a popup that was
        /// not finished, opens CartPage.
        /// </summary>
        private async void CallbackMethod(object sender, bool isPopupdone)
        {
            if (isPopupdone)
            {
                // The cast assumes sender is the CheckoutsuccessPopup wired up in
                // ShowCheckOutPopup; any other sender would throw InvalidCastException here.
                if (((BaseXamarinApp.Views.PopUp.CheckoutsuccessPopup)sender)._isContinueShopping == true)
                {
                    if (_providerId == "2669")
                    {
                        var view = App.Resolve<IAppointmentBusiness>();
                        var cartView = App.Resolve<ICartBusiness>();
                        await Navigation.PushAsync(new AppointmentListPage(view, cartView));
                    }
                    else
                    {
                        var view = App.Resolve<IFeatureListBusiness>();
                        var cartView = App.Resolve<ICartBusiness>();
                        await Navigation.PushAsync(new FeatureListPage(view, cartView, false));
                    }
                }
                else
                {
                    var cartview = App.Resolve<ICartBusiness>();
                    await Navigation.PushAsync(new CartPage(cartview, null));
                }
            }
            else
            {
                var cartview = App.Resolve<ICartBusiness>();
                await Navigation.PushAsync(new CartPage(cartview, null));
            }
        }
        #endregion


        private void Button_Clicked(object sender, EventArgs e)
        {
            try
            {

                // Exceptions thrown synchronously by saveCartDetails are caught below, so they do
                // not escape the event handler.
                saveCartDetails();
            }
            catch (Exception Ex)
            {
                string error = Ex.Message;
            }
        }

        private async void AddFamilyMember_Clicked(object sender, EventArgs e)
        {
            // The flag is cleared only after PushAsync completes, so taps that arrive while the
            // push is in progress are ignored.
            if (_userTapped)
                return;
            _userTapped = true;
            await Navigation.PushAsync(new AddFamilyMember(App.Resolve<IFamilyMembersBusiness>(), _selectedAppoinmentItemModel, null, null, null, true, null, null));
            _userTapped = false;
        }

        void Handle_Refreshing(object sender, EventArgs e)
        {
            try
            {
                // Hides the activity indicator before GetFamilyMemebers reloads the list.
                AppointmentPersonListLoader.IsRunning = false;
                AppointmentPersonListLoader.IsVisible = false;
                GetFamilyMemebers();
            }
            catch (Exception Ex)
            {
                string error = Ex.Message;
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // The result of the base call is discarded; only backButton decides. Returning true
            // consumes the back press and returning false lets the default back navigation happen.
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

        private async void ButtonProceed_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (_userTapped)
                    return;
                
                // At least one of the "my self" and "someone else" choices must be set before any
                // server call is made.
                if (!_SelfChecked && !_someoneelseTapped)
                {
                    await DisplayAlert("Family Member", "Select either my self or a family member", "OK");
                    return;
                }
                _userTapped = true;
                // The query string is built from the current ids. For example, customer 12, member
                // "5", class 7 and session "3,4," give
                // "&customerId=12&memberId=5&classId=7&sessionId=3,4", because TrimEnd strips the
                // trailing comma left by the session list.
                string filter = "&customerId=" + _customerId.ToString() + "&memberId=" + _memberId + "&classId=" + _classItemModel.Id.ToString() + "&sessionId=" + _sessionId.TrimEnd(',');
                // A true result means the session is already booked for these people, so the flow
                // stops with an alert.
                if (await _familyMembersBusiness.GetEnrolledMembers(_username, _apiKey, filter))
                {
                    await DisplayAlert("Alert Message", "This session has already been booked for this family/guest.", "OK");
                    return;
                }
                // The per-order cap is enforced only when the class is not full and the
                // purchasable count is at least the available seats. With NoOfSeatsCanbePurchased
                // 3 and AvailableSeats 2, selecting 4 members triggers the alert, while selecting
                // 3 passes because 3 > 3 is false.
                if (_classItemModel.IsClassNotFull && _classItemModel.NoOfSeatsCanbePurchased >= _classItemModel.AvailableSeats)
                {
                    if (_familyMembersModels.Where(w => w.IsSelected).ToList().Count() > _classItemModel.NoOfSeatsCanbePurchased)
                    {
                        await DisplayAlert("Family Member", "You have exceeded max members. \n Max members per order is " + _classItemModel.NoOfSeatsCanbePurchased + ".", "OK");
                        return;
                    }
                }
                // A full class that takes a wait list accepts only one member per booking.
                if (_classItemModel.IsClassFull && _classItemModel.WaitListRequirement)
                {
                    if (_familyMembersModels.Where(w => w.IsSelected).ToList().Count() > 1)
                    {
                        await DisplayAlert("Family Member", "You should select only one member.", "OK");
                        return;
                    }
                }
                // The selected members travel to the next page on
                // _classItemModel.SelectedPersonModel.
                _classItemModel.SelectedPersonModel = _familyMembersModels.Where(w => w.IsSelected).ToList();
                // The forms page opens when either the forms list or the agreements list is
                // non-null. A null FormsAgreements, or null for both lists, goes straight to the
                // review page.
                if (_classItemModel.FormsAgreements != null)
                {
                    if (_classItemModel.FormsAgreements.FormsList != null || _classItemModel.FormsAgreements.AgreementsList != null)
                        await Navigation.PushAsync(new ClassItemShowFormPage(_classItemModel, 1, 1));    
                    else
                        await Navigation.PushAsync(new ClassItemReviewPage(App.Resolve<ICartBusiness>(), App.Resolve<IClassBusiness>(), _classItemModel));
                }
                else
                    await Navigation.PushAsync(new ClassItemReviewPage(App.Resolve<ICartBusiness>(), App.Resolve<IClassBusiness>(), _classItemModel));

            }
            catch (Exception Ex)
            {
                string error = Ex.Message;
            }
        }

        /// <summary>
        /// Loads the customer's family members into the familymember picker. An empty result shows
        /// a prompt popup and leaves the picker's ItemsSource unchanged.
        /// </summary>
        async void GetAdditionalPersonFamilyMemebers()
        {
            try
            {
                IEnumerable<FamilyMembersModel> FamilyMemberModel = await _familyMembersBusiness.GetFamilyMembersList(_username, _apiKey, "&customerId=" + _customerId);

                if (FamilyMemberModel.Count() == 0)
                {
                    var alert = new AlertPopup("A", "Add Family Member.", false, 140);
                    alert.Show();
                    return;
                }
                familymember.ItemsSource = FamilyMemberModel.ToList();
            }
            catch (Exception Ex)
            {
                string error = Ex.Message;
            }
        }

        /// <summary>
        /// Exposes the async void loader to other code in the assembly; the call returns before the
        /// list has been loaded.
        /// </summary>
        internal void personFamilymembersGet()
        {
            GetAdditionalPersonFamilyMemebers();
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (_userTapped)
                {
                    return;
                }
                _userTapped = true;
                // Same guarded navigation as AddFamilyMember_Clicked, here inside a try block.
                await Navigation.PushAsync(new AddFamilyMember(App.Resolve<IFamilyMembersBusiness>(), _selectedAppoinmentItemModel, null, null, null, true, null, null));
                _userTapped = false;
            }
            catch (Exception Ex)
            {
                string error = Ex.Message;
            }
        }
        private void guestfirstname_Unfocused(object sender, FocusEventArgs e)
        {
            // string.IsNullOrEmpty treats whitespace-only text as filled, so "   " hides the
            // validation message.
            if (string.IsNullOrEmpty(guestfirstname.Text))
            {
                valdiationMsgguestfirstname.IsVisible = true;
            }
            else
            {
                valdiationMsgguestfirstname.IsVisible = false;
            }
        }

        private void guestlastname_Unfocused(object sender, FocusEventArgs e)
        {
            if (string.IsNullOrEmpty(guestlastname.Text))
            {
                valdiationMsgguestlastName.IsVisible = true;
            }
            else
            {
                valdiationMsgguestlastName.IsVisible = false;
            }
        }

        /// <summary>
        /// Adds the member chosen in familymember to the additional-people list.
        /// maxallowedList.SelectedIndex acts as the maximum count, and index 0 or less means no
        /// additional people are allowed.
        /// </summary>
        private async void TapGestureRecognizerSelect_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (maxallowedList.SelectedIndex > 0)
                {
                    if (familymember.SelectedIndex != -1)
                    {
                        if (maxallowedList.SelectedIndex != 0)
                        {
                            // Rejects the add once the list already holds SelectedIndex people.
                            // With index 2, a list of 2 gives 2 < 3 and shows the limit alert,
                            // while a list of 1 gives 2 < 2, which is false, so the member is
                            // added.
                            if (maxallowedList.SelectedIndex < (myAdditionalPeopleList.Count + 1))
                            {
                                await DisplayAlert("Warning", "Maximum limit reached.", "OK");
                                return;
                            }
                        }
                        sladditionalPeople.IsVisible = true;
                        FamilyMembersModel familyItem = (FamilyMembersModel)familymember.SelectedItem;
                        bool allow = true;
                        // Duplicates are detected by matching first and last name, not by member
                        // Id.
                        for (int i = 0; i < myAdditionalPeopleList.Count; i++)
                        {
                            if ((myAdditionalPeopleList[i].guestFirstName == familyItem.FirstName) && (myAdditionalPeopleList[i].guestLastName == familyItem.LastName))
                            {
                                allow = false;
                                await DisplayAlert("Warning", "Alreay selected this person.", "OK");
                                break;
                            }
                        }

                        if (allow)
                        {
                            AppointmentGuestPersonItemModel objAdditionalPeopleModel = new AppointmentGuestPersonItemModel();
                            objAdditionalPeopleModel.apiUsername = _username;
                            objAdditionalPeopleModel.apiKey = _apiKey;
                            objAdditionalPeopleModel.customerId = int.Parse(_customerId);
                            objAdditionalPeopleModel.providerId = int.Parse(_providerId);
                            objAdditionalPeopleModel.additionalMemberId = familyItem.Id.ToString();
                            objAdditionalPeopleModel.guestFirstName = familyItem.FirstName;
                            objAdditionalPeopleModel.guestLastName = familyItem.LastName;
                            // A member with an empty email or date of birth opens AddFamilyMember
                            // with that member passed in, but the entry is still added afterwards
                            // with the field unset. If both are empty, two pages are pushed.
                            if (!(familyItem.Email == ""))
                            {
                                objAdditionalPeopleModel.guestEmail = familyItem.Email;
                            }
                            else
                            {
                                await Navigation.PushAsync(new AddFamilyMember(App.Resolve<IFamilyMembersBusiness>(), _selectedAppoinmentItemModel, null, null, null, true, familyItem, null));
                            }
                            if (!(familyItem.Dob == ""))
                            {
                                objAdditionalPeopleModel.guestDob = familyItem.Dob;
                            }
                            else
                            {
                                await Navigation.PushAsync(new AddFamilyMember(App.Resolve<IFamilyMembersBusiness>(), _selectedAppoinmentItemModel, null, null, null, true, familyItem, null));
                            }
                            // The full name is the text shown in the selected-people list.
                            objAdditionalPeopleModel.guestfullName = familyItem.FirstName + " " + familyItem.LastName;
                            myAdditionalPeopleList.Add(objAdditionalPeopleModel);
                            // Assigning a new ToList copy gives the list view a new ItemsSource
                            // reference, so it rebinds.
                            SeladditionalPeople.ItemsSource = myAdditionalPeopleList.ToList();
                        }
                        // Clears the picker selection so the next pick starts from nothing.
                        familymember.SelectedIndex = -1;
                    }
                    else
                    {
                        sladditionalPeople.IsVisible = false;
                        await DisplayAlert("Warning", "Please Select Member.", "OK");
                    }


                }
                else
                {
                    await DisplayAlert("Warning", "Maximum limit reached.", "OK");
                }
            }
            catch (Exception Ex)
            {
                string error = Ex.Message;
            }


        }

        /// <summary>
        /// Adds a new guest by name. The guest is saved on the server first, and the returned id is
        /// kept with the list entry.
        /// </summary>
        private async void SaveGuestMember_Tapped(object sender, EventArgs e)
        {
            try
            {
                sladditionalPeople.IsVisible = true;
                bool isValid = true;
                if (string.IsNullOrEmpty(guestfirstname.Text))
                {
                    // Text is null or empty in this branch, so this always sets it to an empty
                    // string.
                    guestfirstname.Text = !string.IsNullOrEmpty(guestfirstname.Text) ? guestfirstname.Text.Trim() : "";
                    valdiationMsgguestfirstname.Text = "First name is required.";
                    valdiationMsgguestfirstname.IsVisible = true;
                    isValid = false;
                }


                if (string.IsNullOrEmpty(guestlastname.Text))
                {
                    guestlastname.Text = !string.IsNullOrEmpty(guestlastname.Text) ? guestlastname.Text.Trim() : "";
                    valdiationMsgguestlastName.Text = "Last name is required.";
                    valdiationMsgguestlastName.IsVisible = true;
                    isValid = false;
                }

                if (isValid)
                {
                    AppointmentGuestPersonItemModel saveItemModel = new AppointmentGuestPersonItemModel();
                    saveItemModel.requestType = "saveGuestMember";
                    saveItemModel.apiUsername = _username;
                    saveItemModel.apiKey = _apiKey;
                    saveItemModel.customerId = int.Parse(_customerId);
                    saveItemModel.providerId = int.Parse(_providerId);
                    saveItemModel.guestFirstName = guestfirstname.Text;
                    saveItemModel.guestLastName = guestlastname.Text;

                    // The JSON body carries requestType "saveGuestMember" plus the API credentials
                    // and the customer and provider ids; no guest email or date of birth is sent.
                    string stringContent = JsonConvert.SerializeObject(saveItemModel);

                    string additionalPersonId = await _classBusiness.SaveClassGuestMember(stringContent);
                    // SaveClassGuestMember returns either the new guest id or the text "Guest is
                    // Already Member Added". The latter leaves the list and the entries unchanged
                    // and shows no alert.
                    if (!(additionalPersonId == "Guest is Already Member Added"))
                    {
                        // The cap is checked only after the server save, with the same
                        // SelectedIndex < count + 1 rule as for family members. When the picker is
                        // at index 0, no cap is applied here.
                        if (maxallowedList.SelectedIndex != 0)
                        {
                            if (maxallowedList.SelectedIndex < (myAdditionalPeopleList.Count + 1))
                            {
                                await DisplayAlert("Warning", "Maximum limit reached.", "OK");
                                return;
                            }
                        }
                        AppointmentGuestPersonItemModel guestModel = new AppointmentGuestPersonItemModel();
                        guestModel.guestFirstName = guestfirstname.Text;
                        guestModel.guestLastName = guestlastname.Text;
                        // The "(Guest)" suffix is added straight after the last name, so "Ann" and
                        // "Lee" display as "Ann Lee(Guest)".
                        guestModel.guestfullName = guestfirstname.Text + " " + guestlastname.Text + "(Guest)";
                        // Guests store their server id in additionalGuestId, whereas family
                        // entries use additionalMemberId.
                        guestModel.additionalGuestId = additionalPersonId;
                        myAdditionalPeopleList.Add(guestModel);
                        SeladditionalPeople.ItemsSource = myAdditionalPeopleList.ToList();
                        // Clearing both entries readies the form for the next guest.
                        guestfirstname.Text = "";
                        guestlastname.Text = "";
                    }
                }
            }
            catch (Exception Ex)
            {
                string error = Ex.Message;
            }

        }


        private void deletePerson_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The tapped label's BindingContext is the row's AppointmentGuestPersonItemModel,
                // which identifies the entry to remove.
                Label labelobj = (Label)sender;
                AppointmentGuestPersonItemModel removedPerson = (AppointmentGuestPersonItemModel)labelobj.BindingContext;
                //Remove item
                myAdditionalPeopleList.Remove(removedPerson);
                //Update ListView with new
                if (myAdditionalPeopleList.Count > 0)
                {
                    SeladditionalPeople.ItemsSource = myAdditionalPeopleList.ToList();
                }
                else
                {
                    // When the last entry is removed, the section is hidden instead of being
                    // rebound.
                    sladditionalPeople.IsVisible = false;
                }
            }
            catch (Exception Ex)
            {
                string error = Ex.Message;
            }

        }

        private void maxallowed_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // An index of 0, or -1 for no selection, discards all additional people and hides
                // the section. A higher value keeps the existing list, even one longer than the
                // new cap.
                if (maxallowedList.SelectedIndex <= 0)
                {
                    myAdditionalPeopleList = new List<AppointmentGuestPersonItemModel>();
                    SeladditionalPeople.ItemsSource = null;
                    sladditionalPeople.IsVisible = false;
                }
            }
            catch (Exception Ex)
            {
                string error = Ex.Message;
            }
        }
    }
}
