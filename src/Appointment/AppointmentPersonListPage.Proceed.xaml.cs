/*
 * Handles the step where the user picks who an appointment is for: themself or a family member,
 * plus extra guests when a maximum-persons model exists. Proceed then sends the booking to a
 * package popup, a payment options page, a forms page, or one of two cart saves. Which route is
 * taken depends on values held by static instances of AppointmentListPage,
 * AppointmentAddOnListPage and PackagesListPopupView, so earlier pages in the flow shape the
 * outcome. A shared _userTapped flag is set before each navigation push and cleared afterwards, so
 * taps that arrive during a push are ignored. ShowCheckOutPopup shows a popup, and its callback
 * decides whether the user goes to the cart or back to shopping.
 */
using System;
using System.Linq;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using BaseXamarinApp.Views.PopUp;
using Plugin.LatestVersion;
using Rg.Plugins.Popup.Services;
using BaseXamarinApp.Views.FamilyMember;
using Xamarin.Essentials;
using System.Security.Cryptography;
using System.ComponentModel.Design;

namespace BaseXamarinApp.Views.Appointment {
    public partial class AppointmentPersonListPage : ContentPage {
        /// <summary>
        /// Builds the popup, subscribes to its CallbackEvent, then pushes it with animation. All
        /// navigation after the popup is done in CallbackMethod, which runs when the popup raises
        /// the event with its completion flag and itself as sender.
        /// </summary>
        private async void ShowCheckOutPopup()
        {
            // This default is replaced only when the app properties dictionary holds an
            // AppointmentName entry; an empty stored value would still replace it.
            var appointmentName = "Appointment";
            // Falls back to the word "Appointment" when no name was stored in the app properties.
            if (Application.Current.Properties.ContainsKey("AppointmentName"))
            {
                // Properties values are stored as object, so ToString returns the text form of
                // whatever was saved under this key.
                appointmentName = Application.Current.Properties["AppointmentName"].ToString();
            }
            // Reads the service name from the static list page instance, so that page must have
            // been created earlier or this throws.
            var checkoutPopup = new CheckoutsuccessPopup(appointmentName, AppointmentListPage.objAppointmentListPage.serviceName);
            // The lambda only forwards its arguments. CallbackMethod needs the sender to read the
            // popup's continue-shopping choice, so the sender must be passed through as it is.
            checkoutPopup.CallbackEvent += (object sender, bool isPopupdone) =>
            {
                CallbackMethod(sender, isPopupdone);
            };
            // The popup result arrives later through CallbackEvent, so this method ends after
            // showing it and the local function handles the navigation.
            await PopupNavigation.Instance.PushAsync(checkoutPopup, true);
            // This return ends the method's own steps. The local function below stays in scope and
            // runs only when the popup raises CallbackEvent.
            return;
            // Chooses one of three pages. Completed with continue shopping goes to the appointment
            // list or the feature list, depending on _providerId. Completed without it, or not
            // completed, goes to the cart. Each choice is pushed on top of the current stack, not
            // put in its place.
            async void CallbackMethod(object sender, bool isPopupdone)
            {
                // Dismissing the popup any way other than completing it still takes the user to
                // the cart, since the item is already added.
                if (isPopupdone)
                {
                    // Casts the sender back to the popup type to read _isContinueShopping. This
                    // works only while CallbackEvent is raised by a CheckoutsuccessPopup with
                    // itself as sender.
                    if (((CheckoutsuccessPopup)sender)._isContinueShopping)
                    {
                        // This one provider returns to the appointment list to keep booking; all
                        // others return to the feature list.
                        if (_providerId == "2669")
                        {
                            // The new list page is built with business objects resolved from the
                            // app container at the time of the push, not with this page's own
                            // instances.
                            await Navigation.PushAsync(new AppointmentListPage(App.Resolve<IAppointmentBusiness>(), App.Resolve<ICartBusiness>()));
                        }
                        else
                        {
                            // The trailing false is passed unchanged to the FeatureListPage
                            // constructor, and that constructor decides its meaning.
                            await Navigation.PushAsync(new FeatureListPage(App.Resolve<IFeatureListBusiness>(), App.Resolve<ICartBusiness>(), false));
                        }
                    }
                    else
                    {
                        // Declining to continue shopping sends the user to the cart. The cart
                        // business is resolved again rather than reused from this page.
                        await Navigation.PushAsync(new CartPage(App.Resolve<ICartBusiness>()));
                    }
                }
                else
                {
                    // The same destination as declining to continue shopping, so every outcome
                    // other than continue shopping ends on the cart page.
                    await Navigation.PushAsync(new CartPage(App.Resolve<ICartBusiness>()));
                }
            }
        }

       
        /// <summary>
        /// Exceptions from saving are caught in saveCartDetails, which shows an error popup for a
        /// failed save.
        /// </summary>
        private void Button_Clicked(object sender, EventArgs e)
{
            try
            {
                // This button always uses the plain save. It skips the package, payment-option,
                // add-on and forms checks that Proceed makes before choosing a save.
                saveCartDetails();
            }
            catch (Exception ex)
            {
                var m = ex.Message;
            }
}

        /// <summary>
        /// Shares _userTapped with Proceed and the tap gesture handler. A tap on any of these while
        /// another of them is pushing a page returns at once.
        /// </summary>
        private async void AddFamilyMember_Clicked(object sender, EventArgs e)
        {
            // Guards against a double tap pushing the add-family-member page twice while
            // navigation is in progress.
            if (_userTapped)
            {
                return;
            }
            _userTapped = true;
            // Passes the currently selected appointment item to the add page. The true flag and
            // the run of null arguments match the tap gesture handler's call, except for the final
            // argument.
            await Navigation.PushAsync(new AddFamilyMember(App.Resolve<IFamilyMembersBusiness>(), _selectedAppoinmentItemModel, null, null, null, true, null, null));
            // Cleared once the push finishes, so the button works again after the user returns.
            _userTapped = false;
        }

        /// <summary>
        /// Runs from the list's refresh gesture, as the page's own loader comment says. The reload
        /// itself is left to GetFamilyMemebers.
        /// </summary>
        private void Handle_Refreshing(object sender, EventArgs e)
        {
            try
            {
                // The pull-to-refresh indicator already shows progress, so the page loader is
                // hidden to avoid showing two spinners.
                AppointmentPersonListLoader.IsRunning = false;
                AppointmentPersonListLoader.IsVisible = false;
                // Calls GetFamilyMemebers, not GetAdditionalPersonFamilyMemebers below. That other
                // method fills the familymember list used for guests.
                GetFamilyMemebers();
            }
            catch (Exception ex)
            {
                var m = ex.Message;
            }
        }
        /// <summary>
        /// Returning true consumes the back press while the backButton flag is set; base is still
        /// called first, but its result is ignored.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
             base.OnBackButtonPressed();
            // backButton is a page field. While it is true, this override reports the press as
            // handled, so the platform back action does not close the page.
            if (backButton)
            {
                 return true;
            }
            return false;
        }

       

        /// <summary>
        /// Checks run in a fixed order: the tap guard, the selection check, the guest-count rule
        /// when a maximum-persons model exists, then the self or family branch. Inside each branch
        /// come packages, payment options, the add-on flag and forms, in an order that varies by
        /// branch. Each path ends in ShowAccessPopup, a payment options page, a forms page,
        /// saveCartDetails, saveCartDetailsPackage or the guest alert.
        /// </summary>
        private async void ButtonProceed_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Returns before the selection check while a push started by this page is still
                // running. The flag is left as it is, so the running handler clears it.
                if (_userTapped == true) return;
                // Proceed needs exactly one of the two modes chosen: self or a family member from
                // the list.
                if (_SelfChecked == false && _someoneelseTapped == false)
                {
                    // Awaited, so the method returns only after the user closes the alert. Nothing
                    // else changes on this path.
                    await DisplayAlert("Family Member", "Select either my self or a family member", "OK");
                    return;
                }
                // Set only after the selection check passes, so a failed validation leaves the
                // button usable; cleared at the end, so Proceed works again while the page stays.
                _userTapped = true;
              
                    // The presence of this model picks between two large branches. When it is set,
                    // the guest-count rule comes first, and self bookings test forms before
                    // payment options. When it is null, the else branch at the end checks payment
                    // options before the add-on flag and forms, for both self and family.
                    if (_maximumallowedpersonsModel != null)
                    {
                    // The additional-people list is only required when a count above zero is
                    // chosen in maxallowedList; index -1 (nothing picked) or 0 lets the user
                    // proceed without extra guests, otherwise at least one guest entry must
                    // already exist or the alert below is shown.
                    if (maxallowedList.SelectedIndex == -1 || maxallowedList.SelectedIndex == 0  || myAdditionalPeopleList.Count() > 0)
                    {
                        // Worked case: picker index 2 with one guest entered passes the rule
                        // above, while index 2 with no guests falls to the alert at the end. Self
                        // is tested before family, so if both flags were set the self route would
                        // run and the family list would be ignored.
                        if (_SelfChecked)
                        {
                            // A member id of "0" marks the booking as being for the signed-in
                            // customer rather than a family member.
                            memberId = "0";
                            // Clearing the family-member list here keeps a stale selection from
                            // being read when the self option was chosen.
                            PersonList.ItemsSource = null;

                            // When packages exist they take priority over every other route; the
                            // package popup handles the rest of the flow, so payment options and
                            // forms are not reached from here.
                            if (_appointmentPackagesItemModelList != null && _appointmentPackagesItemModelList.Count() > 0)
                            {
                                // ShowAccessPopup gets the full package list, and nothing else is
                                // routed here for this case. The method goes on to the end, where
                                // _userTapped is cleared once ShowAccessPopup returns.
                                ShowAccessPopup(_appointmentPackagesItemModelList);
                            }
                            else
                            {
                                // Clearing the shared popup reference tells later steps that no
                                // package was chosen, so they do not pick up one left over from an
                                // earlier booking.
                                PackagesListPopupView.objPackagesListPopupView = null;
                                // Both lists must be non-null to enter this branch; the NoOnline
                                // checks further in dereference both lists, so a model with only
                                // one list set would throw and be swallowed by the catch below.
                                if (_appointmentFormsAgreementsModel != null && _appointmentFormsAgreementsModel.FormsList != null && _appointmentFormsAgreementsModel.AgreementsList != null)
                                {
                                    // With forms and agreements present, the route next depends on
                                    // the static add-on page instance. A null instance goes to the
                                    // outer else, which uses only the plain save. The instance is
                                    // static, so an earlier visit to that page affects this
                                    // choice.
                                    if (AppointmentAddOnListPage.objAppointmentAddOnListPage != null)
                                    {
                                        // The add-on page instance is static and may be left from
                                        // an earlier visit; when its flag is set the package-aware
                                        // save is used instead of the plain one.
                                        if (AppointmentAddOnListPage.objAppointmentAddOnListPage.isSlected != false)
                                        {
                                            // The enclosing condition already required the model
                                            // and both lists, so this check and the one inside it
                                            // hold here. Only the NoOnline test decides the route.
                                            if (_appointmentFormsAgreementsModel != null)
                                            {
                                                if (_appointmentFormsAgreementsModel.FormsList != null || _appointmentFormsAgreementsModel.AgreementsList != null)
                                                {
                                                    // If any form or agreement cannot be completed
                                                    // online, the item goes straight to the cart and the
                                                    // form page is skipped; otherwise the user is sent
                                                    // to fill them in first.
                                                    if (_appointmentFormsAgreementsModel.FormsList.Where(c => c.NoOnline == true).Any() || _appointmentFormsAgreementsModel.AgreementsList.Where(c => c.NoOnline == true).Any())
                                                    {
                                                        // Example: a FormsList with one NoOnline form and an
                                                        // AgreementsList with none still reaches this save,
                                                        // because either list on its own can trigger it.
                                                        saveCartDetailsPackage();
                                                    }
                                                    else
                                                    {
                                                        // The forms page receives the forms model, the guest
                                                        // list, the selected item, and the purchase and
                                                        // maximum-allowed values as strings. The save then
                                                        // happens from that page rather than here.
                                                        await Navigation.PushAsync(new AppointmentItemShowFormPage(App.Resolve<ICartBusiness>(), _appointmentFormsAgreementsModel, myAdditionalPeopleList, _selectedAppoinmentItemModel, _appointmentsPurchase.ToString(), _maxallowSelected.ToString()));
                                                    }
                                                }
                                                else
                                                {
                                                    saveCartDetailsPackage();
                                                }
                                            }
                                            else
                                            {
                                                saveCartDetailsPackage();
                                            }
                                        }
                                        else
                                        {
                                            // Add-on flag false: the same forms routing as the
                                            // flag-true case above, but every save here is the
                                            // plain saveCartDetails.
                                            if (_appointmentFormsAgreementsModel != null)
                                            {
                                                if (_appointmentFormsAgreementsModel.FormsList != null || _appointmentFormsAgreementsModel.AgreementsList != null)
                                                {
                                                    if (_appointmentFormsAgreementsModel.FormsList.Where(c => c.NoOnline == true).Any() || _appointmentFormsAgreementsModel.AgreementsList.Where(c => c.NoOnline == true).Any())
                                                    {
                                                        saveCartDetails();
                                                    }
                                                    else
                                                    {
                                                        await Navigation.PushAsync(new AppointmentItemShowFormPage(App.Resolve<ICartBusiness>(), _appointmentFormsAgreementsModel, myAdditionalPeopleList, _selectedAppoinmentItemModel, _appointmentsPurchase.ToString(), _maxallowSelected.ToString()));
                                                    }
                                                }
                                                else
                                                {
                                                    saveCartDetails();
                                                }
                                            }
                                            else
                                            {
                                                saveCartDetails();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // No add-on page instance: the forms page when every form
                                        // and agreement can be done online, and the plain save
                                        // otherwise.
                                        if (_appointmentFormsAgreementsModel != null)
                                        {
                                            if (_appointmentFormsAgreementsModel.FormsList != null || _appointmentFormsAgreementsModel.AgreementsList != null)
                                            {
                                                if (_appointmentFormsAgreementsModel.FormsList.Where(c => c.NoOnline == true).Any() || _appointmentFormsAgreementsModel.AgreementsList.Where(c => c.NoOnline == true).Any())
                                                {
                                                    saveCartDetails();
                                                }
                                                else
                                                {
                                                    await Navigation.PushAsync(new AppointmentItemShowFormPage(App.Resolve<ICartBusiness>(), _appointmentFormsAgreementsModel, myAdditionalPeopleList, _selectedAppoinmentItemModel, _appointmentsPurchase.ToString(), _maxallowSelected.ToString()));
                                                }
                                            }
                                            else
                                            {
                                                saveCartDetails();
                                            }
                                        }
                                        else
                                        {
                                            saveCartDetails();
                                        }
                                    }
                                }
                                else
                                {
                                    // The payment options page is only offered when both a full
                                    // payment and an initial deposit are available; with just one
                                    // choice the item is saved directly.
                                    if (AppointmentListPage.objAppointmentListPage.fullPaymentChk > 0 && AppointmentListPage.objAppointmentListPage.initialDepositChk > 0)
                                    {
                                        // Reached only when the forms model or one of its lists is
                                        // missing. The add-on flag is not checked before this
                                        // push, and the guest list is passed to the payment page.
                                        await Navigation.PushAsync(new AppointmentPaymentOptionsPage(App.Resolve<IAppointmentBusiness>(),App.Resolve<ICartBusiness>(), _selectedAppoinmentItemModel, _appointmentsPurchase.ToString(), myAdditionalPeopleList));
                                    }
                                    else
                                    {
                                        // Example: fullPaymentChk 1 and initialDepositChk 0 fails
                                        // the test above, so the item is saved at once. Nothing is
                                        // offered to choose because only one payment kind is
                                        // available.
                                        saveCartDetails();
                                    }
                                }

                            }
                        }
                        else if (_someoneelseTapped)
                            {
                                // Assumes exactly one family member is marked selected; if none
                                // is, FirstOrDefault returns null and reading Id throws, which the
                                // catch below hides, so the tap does nothing.
                                memberId = _appointmentPersonItemModelList.Where(w => w.IsSelected == true).FirstOrDefault().Id.ToString();
                                // Packages take priority here as well. When the list has any
                                // entry, the popup takes over and the payment and forms checks
                                // below are skipped.
                                if (_appointmentPackagesItemModelList != null && _appointmentPackagesItemModelList.Count() > 0)
                                {
                                    ShowAccessPopup(_appointmentPackagesItemModelList);
                                }
                                else
                                {
                                    // Cleared for the same reason as in the self branch, so later
                                    // steps do not read a package left over from an earlier
                                    // booking.
                                    PackagesListPopupView.objPackagesListPopupView = null;
                                        // For a family member the payment choice is checked before
                                        // forms, the reverse of the self branch above, so forms
                                        // are not shown here when both payment options exist.
                                        if (AppointmentListPage.objAppointmentListPage.fullPaymentChk > 0 && AppointmentListPage.objAppointmentListPage.initialDepositChk > 0)
                                        {
                                            // Reached whenever both payment kinds are positive,
                                            // whatever the add-on flag or the forms are. The forms
                                            // page is therefore never shown from this family path
                                            // when both payment kinds exist.
                                            await Navigation.PushAsync(new AppointmentPaymentOptionsPage(App.Resolve<IAppointmentBusiness>(), App.Resolve<ICartBusiness>(), _selectedAppoinmentItemModel, _appointmentsPurchase.ToString(), myAdditionalPeopleList));
                                        }
                                        else
                                        {
                                            // Unlike the self branch, this path needs only the
                                            // forms model itself. The NoOnline tests below check
                                            // each list for null separately, so a model with just
                                            // one list set is routed normally.
                                            if (AppointmentAddOnListPage.objAppointmentAddOnListPage != null)
                                            {
                                                // The add-on page instance is static, so its
                                                // isSlected value may come from an earlier visit. A
                                                // true value leads to the package-aware save on the
                                                // branches below.
                                                if (AppointmentAddOnListPage.objAppointmentAddOnListPage.isSlected != false)
                                                {
                                                    // Add-on flag set: NoOnline items, a missing model
                                                    // or two missing lists all lead to
                                                    // saveCartDetailsPackage. Only all-online forms open
                                                    // the forms page.
                                                    if (_appointmentFormsAgreementsModel != null)
                                                    {
                                                        if (_appointmentFormsAgreementsModel.FormsList != null || _appointmentFormsAgreementsModel.AgreementsList != null)
                                                        {
                                                            // Example: FormsList null and AgreementsList holding
                                                            // one item with NoOnline false makes both sides
                                                            // false, so the forms page is pushed instead of
                                                            // saving.
                                                            if ((_appointmentFormsAgreementsModel.FormsList != null && _appointmentFormsAgreementsModel.FormsList.Where(c => c.NoOnline == true).Any()) || (_appointmentFormsAgreementsModel.AgreementsList != null && _appointmentFormsAgreementsModel.AgreementsList.Where(c => c.NoOnline == true).Any()))
                                                            {
                                                                saveCartDetailsPackage();
                                                            }
                                                            else
                                                            {
                                                                await Navigation.PushAsync(new AppointmentItemShowFormPage(App.Resolve<ICartBusiness>(), _appointmentFormsAgreementsModel,myAdditionalPeopleList, _selectedAppoinmentItemModel, _appointmentsPurchase.ToString(), _maxallowSelected.ToString()));
                                                            }
                                                        }
                                                        else
                                                        {
                                                            saveCartDetailsPackage();
                                                        }
                                                    }
                                                    else
                                                    {
                                                        saveCartDetailsPackage();
                                                    }
                                                }
                                                else
                                                {
                                                    // Add-on flag not set: the same routing as the
                                                    // flag-set case above, with the plain
                                                    // saveCartDetails used in each save.
                                                    if (_appointmentFormsAgreementsModel != null)
                                                    {
                                                        if (_appointmentFormsAgreementsModel.FormsList != null || _appointmentFormsAgreementsModel.AgreementsList != null)
                                                        {
                                                            if ((_appointmentFormsAgreementsModel.FormsList != null && _appointmentFormsAgreementsModel.FormsList.Where(c => c.NoOnline == true).Any()) || (_appointmentFormsAgreementsModel.AgreementsList != null && _appointmentFormsAgreementsModel.AgreementsList.Where(c => c.NoOnline == true).Any()))
                                                            {
                                                                saveCartDetails();
                                                            }
                                                            else
                                                            {
                                                                await Navigation.PushAsync(new AppointmentItemShowFormPage(App.Resolve<ICartBusiness>(), _appointmentFormsAgreementsModel, myAdditionalPeopleList, _selectedAppoinmentItemModel, _appointmentsPurchase.ToString(), _maxallowSelected.ToString()));
                                                            }
                                                        }
                                                        else
                                                        {
                                                            saveCartDetails();
                                                        }
                                                    }
                                                    else
                                                    {
                                                        saveCartDetails();
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // With no add-on page instance this branch uses the
                                                // package-aware save, unlike the matching self
                                                // branch, which uses the plain save.
                                                if (_appointmentFormsAgreementsModel != null)
                                                {
                                                    // Both lists missing goes straight to the
                                                    // package-aware save. Otherwise each list on its own
                                                    // can trigger it through NoOnline.
                                                    if (_appointmentFormsAgreementsModel.FormsList != null || _appointmentFormsAgreementsModel.AgreementsList != null)
                                                    {
                                                        if ((_appointmentFormsAgreementsModel.FormsList != null && _appointmentFormsAgreementsModel.FormsList.Where(c => c.NoOnline == true).Any()) || (_appointmentFormsAgreementsModel.AgreementsList != null && _appointmentFormsAgreementsModel.AgreementsList.Where(c => c.NoOnline == true).Any()))
                                                        {
                                                            saveCartDetailsPackage();
                                                        }
                                                        else
                                                        {
                                                            await Navigation.PushAsync(new AppointmentItemShowFormPage(App.Resolve<ICartBusiness>(), _appointmentFormsAgreementsModel, myAdditionalPeopleList, _selectedAppoinmentItemModel, _appointmentsPurchase.ToString(), _maxallowSelected.ToString()));
                                                        }
                                                    }
                                                    else
                                                    {
                                                        saveCartDetailsPackage();
                                                    }
                                                }
                                                else
                                                {
                                                    saveCartDetailsPackage();
                                                }
                                            }
                                        }
                                }
                            }
                        }
                        else
                        {
                            // Reached when guest slots were requested but no additional person was
                            // entered yet.
                            var AlertPopup = new AlertPopup("A", "Please Provide Additional Person(s) Details.", false, 140, 100);
                            // The popup is shown through its own Show method rather than
                            // PopupNavigation. _userTapped is still cleared at the end, so the
                            // user can enter guests and tap Proceed again.
                            AlertPopup.Show();
                        }
                    }
                    else
                    {
                        // No maximum-persons model means guest counts don't apply, so the
                        // guest-list check is skipped entirely.
                        if (_SelfChecked)
                        {
                            // Uses the same "0" self marker and list clearing as the self branch
                            // of the guest-checked path.
                            memberId = "0";
                            PersonList.ItemsSource = null;
                            // Packages come first here too. An empty package list is treated the
                            // same as a null one and moves on to the payment check.
                            if (_appointmentPackagesItemModelList != null && _appointmentPackagesItemModelList.Count() > 0)
                            {
                                ShowAccessPopup(_appointmentPackagesItemModelList);
                            }
                            else
                            {
                                PackagesListPopupView.objPackagesListPopupView = null;
                                // In this branch the payment choice is checked before the add-on
                                // flag and forms for self bookings as well, unlike the
                                // guest-checked self branch.
                                if (AppointmentListPage.objAppointmentListPage.fullPaymentChk > 0 && AppointmentListPage.objAppointmentListPage.initialDepositChk > 0)
                                {
                                    await Navigation.PushAsync(new AppointmentPaymentOptionsPage(App.Resolve<IAppointmentBusiness>(), App.Resolve<ICartBusiness>(), _selectedAppoinmentItemModel, _appointmentsPurchase.ToString(), myAdditionalPeopleList));
                                }
                                else
                                {
                                    // A null add-on page instance goes to the outer else, which
                                    // uses the plain save for self bookings.
                                    if (AppointmentAddOnListPage.objAppointmentAddOnListPage != null)
                                    {
                                        // This path tests the add-on flag the opposite way round
                                        // from the guest path above: false leads to the plain
                                        // save, true to the package-aware save.
                                        if (AppointmentAddOnListPage.objAppointmentAddOnListPage.isSlected == false)
                                        {
                                            // Flag false: NoOnline items, a missing model or two
                                            // missing lists lead to the plain save. Forms that can
                                            // all be done online open the forms page.
                                            if (_appointmentFormsAgreementsModel != null)
                                            {
                                                if (_appointmentFormsAgreementsModel.FormsList != null || _appointmentFormsAgreementsModel.AgreementsList != null)
                                                {
                                                    // Each list is null-checked on its own, so a model
                                                    // with only AgreementsList set is tested on that
                                                    // list alone.
                                                    if ((_appointmentFormsAgreementsModel.FormsList != null && _appointmentFormsAgreementsModel.FormsList.Where(c => c.NoOnline == true).Any()) || (_appointmentFormsAgreementsModel.AgreementsList != null && _appointmentFormsAgreementsModel.AgreementsList.Where(c => c.NoOnline == true).Any()))
                                                    {
                                                        saveCartDetails();
                                                    }
                                                    else
                                                    {
                                                        await Navigation.PushAsync(new AppointmentItemShowFormPage(App.Resolve<ICartBusiness>(), _appointmentFormsAgreementsModel, myAdditionalPeopleList, _selectedAppoinmentItemModel, _appointmentsPurchase.ToString(), _maxallowSelected.ToString()));
                                                    }
                                                }
                                                else
                                                {
                                                    saveCartDetails();
                                                }
                                            }
                                            else
                                            {
                                                saveCartDetails();
                                            }
                                        }
                                        else
                                        {
                                            // Flag true: the same forms routing as above, with
                                            // saveCartDetailsPackage used wherever the other case
                                            // saves plainly.
                                            if (_appointmentFormsAgreementsModel != null)
                                            {
                                                if (_appointmentFormsAgreementsModel.FormsList != null || _appointmentFormsAgreementsModel.AgreementsList != null)
                                                {
                                                    if ((_appointmentFormsAgreementsModel.FormsList != null && _appointmentFormsAgreementsModel.FormsList.Where(c => c.NoOnline == true).Any()) || (_appointmentFormsAgreementsModel.AgreementsList != null && _appointmentFormsAgreementsModel.AgreementsList.Where(c => c.NoOnline == true).Any()))
                                                    {
                                                        saveCartDetailsPackage();
                                                    }
                                                    else
                                                    {
                                                        await Navigation.PushAsync(new AppointmentItemShowFormPage(App.Resolve<ICartBusiness>(), _appointmentFormsAgreementsModel,myAdditionalPeopleList, _selectedAppoinmentItemModel, _appointmentsPurchase.ToString(), _maxallowSelected.ToString()));
                                                    }
                                                }
                                                else
                                                {
                                                    saveCartDetailsPackage();
                                                }
                                            }
                                            else
                                            {
                                                saveCartDetailsPackage();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // No add-on page instance: this self branch uses the plain
                                        // save, while the matching family branch below uses the
                                        // package-aware save.
                                        if (_appointmentFormsAgreementsModel != null)
                                        {
                                            if (_appointmentFormsAgreementsModel.FormsList != null || _appointmentFormsAgreementsModel.AgreementsList != null)
                                            {
                                                if ((_appointmentFormsAgreementsModel.FormsList != null && _appointmentFormsAgreementsModel.FormsList.Where(c => c.NoOnline == true).Any()) || (_appointmentFormsAgreementsModel.AgreementsList != null && _appointmentFormsAgreementsModel.AgreementsList.Where(c => c.NoOnline == true).Any()))
                                                {
                                                    saveCartDetails();
                                                }
                                                else
                                                {
                                                    await Navigation.PushAsync(new AppointmentItemShowFormPage(App.Resolve<ICartBusiness>(), _appointmentFormsAgreementsModel, myAdditionalPeopleList, _selectedAppoinmentItemModel, _appointmentsPurchase.ToString(), _maxallowSelected.ToString()));
                                                }
                                            }
                                            else
                                            {
                                                saveCartDetails();
                                            }
                                        }
                                        else
                                        {
                                            saveCartDetails();
                                        }
                                    }
                                }
                            }
                        }
                        else if (_someoneelseTapped)
                        {
                            // Takes the first member marked IsSelected. If more than one is
                            // marked, the earliest in list order becomes memberId.
                            memberId = _appointmentPersonItemModelList.Where(w => w.IsSelected == true).FirstOrDefault().Id.ToString();
                            if (_appointmentPackagesItemModelList != null && _appointmentPackagesItemModelList.Count() > 0)
                            {
                                ShowAccessPopup(_appointmentPackagesItemModelList);
                            }
                            else
                            {
                                PackagesListPopupView.objPackagesListPopupView = null;
                                // Both payment kinds positive opens the payment options page, and
                                // the add-on flag and forms are left unchecked on this path.
                                if (AppointmentListPage.objAppointmentListPage.fullPaymentChk > 0 && AppointmentListPage.objAppointmentListPage.initialDepositChk > 0)
                                {
                                    await Navigation.PushAsync(new AppointmentPaymentOptionsPage(App.Resolve<IAppointmentBusiness>(),App.Resolve<ICartBusiness>(), _selectedAppoinmentItemModel, _appointmentsPurchase.ToString(), myAdditionalPeopleList));
                                }
                                else
                                {
                                    // A null add-on page instance goes to the outer else, which in
                                    // this family branch uses the package-aware save.
                                    if (AppointmentAddOnListPage.objAppointmentAddOnListPage != null)
                                    {
                                        // Tested as == false, the reverse of the guest-checked
                                        // family branch, so the plain save comes first here.
                                        if (AppointmentAddOnListPage.objAppointmentAddOnListPage.isSlected == false)
                                        {
                                            if (_appointmentFormsAgreementsModel != null)
                                            {
                                                if (_appointmentFormsAgreementsModel.FormsList != null || _appointmentFormsAgreementsModel.AgreementsList != null)
                                                {
                                                    if ((_appointmentFormsAgreementsModel.FormsList != null && _appointmentFormsAgreementsModel.FormsList.Where(c => c.NoOnline == true).Any()) || (_appointmentFormsAgreementsModel.AgreementsList != null && _appointmentFormsAgreementsModel.AgreementsList.Where(c => c.NoOnline == true).Any()))
                                                    {
                                                        saveCartDetails();
                                                    }
                                                    else
                                                    {
                                                        await Navigation.PushAsync(new AppointmentItemShowFormPage(App.Resolve<ICartBusiness>(), _appointmentFormsAgreementsModel, myAdditionalPeopleList, _selectedAppoinmentItemModel, _appointmentsPurchase.ToString(), _maxallowSelected.ToString()));
                                                    }
                                                }
                                                else
                                                {
                                                    saveCartDetails();
                                                }
                                            }
                                            else
                                            {
                                                saveCartDetails();
                                            }
                                        }
                                        else
                                        {
                                            if (_appointmentFormsAgreementsModel != null)
                                            {
                                                if (_appointmentFormsAgreementsModel.FormsList != null || _appointmentFormsAgreementsModel.AgreementsList != null)
                                                {
                                                    if ((_appointmentFormsAgreementsModel.FormsList != null && _appointmentFormsAgreementsModel.FormsList.Where(c => c.NoOnline == true).Any()) || (_appointmentFormsAgreementsModel.AgreementsList != null && _appointmentFormsAgreementsModel.AgreementsList.Where(c => c.NoOnline == true).Any()))
                                                    {
                                                        saveCartDetailsPackage();
                                                    }
                                                    else
                                                    {
                                                        await Navigation.PushAsync(new AppointmentItemShowFormPage(App.Resolve<ICartBusiness>(), _appointmentFormsAgreementsModel, myAdditionalPeopleList, _selectedAppoinmentItemModel, _appointmentsPurchase.ToString(), _maxallowSelected.ToString()));
                                                    }
                                                }
                                                else
                                                {
                                                    saveCartDetailsPackage();
                                                }
                                            }
                                            else
                                            {
                                                saveCartDetailsPackage();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // With no add-on page instance this family branch uses
                                        // saveCartDetailsPackage, as the family branch of the
                                        // guest-checked path also does.
                                        if (_appointmentFormsAgreementsModel != null)
                                        {
                                            if (_appointmentFormsAgreementsModel.FormsList != null || _appointmentFormsAgreementsModel.AgreementsList != null)
                                            {
                                                if ((_appointmentFormsAgreementsModel.FormsList != null && _appointmentFormsAgreementsModel.FormsList.Where(c => c.NoOnline == true).Any()) || (_appointmentFormsAgreementsModel.AgreementsList != null && _appointmentFormsAgreementsModel.AgreementsList.Where(c => c.NoOnline == true).Any()))
                                                {
                                                    saveCartDetailsPackage();
                                                }
                                                else
                                                {
                                                    await Navigation.PushAsync(new AppointmentItemShowFormPage(App.Resolve<ICartBusiness>(), _appointmentFormsAgreementsModel, myAdditionalPeopleList, _selectedAppoinmentItemModel, _appointmentsPurchase.ToString(), _maxallowSelected.ToString()));
                                                }
                                            }
                                            else
                                            {
                                                saveCartDetailsPackage();
                                            }
                                        }
                                        else
                                        {
                                            saveCartDetailsPackage();
                                        }
                                    }
                                }
                            }
                        }
                    }
            }
            catch (Exception ex)
            {
                var m = ex.Message;
            }
            // Reached on every path after the selection check, including after a caught exception,
            // so Proceed can be tapped again. The early returns above either never set the flag or
            // leave it to the handler already running.
            _userTapped = false;
        }

        /// <summary>
        /// Loads the customer's family members into familymember, the list used for additional
        /// guests. Other pages reach it through personFamilymembersGet.
        /// </summary>
        private async void GetAdditionalPersonFamilyMemebers()
        {
            try
            {
                // Passes the stored user name and API key, with the customer filter given as a
                // ready-made query fragment starting with &customerId=.
                var results = await _appointmentBusiness.GetFamilyMembersList(_username, _apiKey, "&customerId=" + _customerId);
                // An empty result prompts the user to add a family member instead of binding an
                // empty list.
                if (results.Count() == 0)
                {
                    // Shown instead of binding when the call returns no members. Any list already
                    // bound to familymember is left in place.
                    var AlertPopup = new AlertPopup("A", "Add Family Member.", false, 140, 100);
                    AlertPopup.Show();
                }
                else
                {
                    // ToList copies the results into a concrete list for ItemsSource, so the
                    // sequence is enumerated only once here.
                    familymember.ItemsSource = results.ToList();
                }
            }
            catch (Exception ex)
            {
                var m = ex.Message;
            }
        }
        /// <summary>
        /// Internal entry point so other pages can reload the guest family-member list after a
        /// change.
        /// </summary>
        internal void personFamilymembersGet()
        {
            // Not awaited, because the loader is async void. This call returns at the loader's
            // first await, before the list is filled.
            GetAdditionalPersonFamilyMemebers();
        }

       
        /// <summary>
        /// Uses the same _userTapped guard as the toolbar button and Proceed, so the add page is
        /// pushed once per tap sequence.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
               
                if (_userTapped == true) return;
                // Set before the push is awaited, so a second tap that arrives during the page
                // transition finds the flag already set.
                _userTapped = true;
                // Passes this page so the add page can call back into it, unlike the toolbar
                // button which passes null.
                await Navigation.PushAsync(new AddFamilyMember(App.Resolve<IFamilyMembersBusiness>(), _selectedAppoinmentItemModel, null,null,null,true,null,this));
                // Cleared after the awaited push completes, so the tap works again when the user
                // comes back to this page.
                _userTapped = false;
            }
            catch (Exception ex)
            {

                var m = ex.Message;
            }
        }

        /// <summary>
        /// Shows the required-field message when focus leaves an empty first-name box and hides it
        /// once text is present.
        /// </summary>
        private void guestfirstname_Unfocused(object sender, FocusEventArgs e)
        {
            // IsNullOrEmpty treats a null Text the same as an empty string, so a box that was
            // never typed into also shows the message. A value made only of spaces counts as text
            // and hides it.
            if (string.IsNullOrEmpty(guestfirstname.Text))
            {
                
                    valdiationMsgguestfirstname.IsVisible = true;
                    
            }
            else
            {
               
                    valdiationMsgguestfirstname.IsVisible = false;
                
            }
        }
    }
}
