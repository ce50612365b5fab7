/*
 * Walks a customer through each pending form and agreement for an appointment booking in a web
 * view, then adds the booking to the cart. Each instance of the page shows one unsubmitted item,
 * with forms before agreements. When the web page calls back, or the item is skipped, that item is
 * marked submitted in the shared forms-and-agreements model and a new instance is pushed for the
 * next item. Once nothing is pending, control goes to the payment options page or to one of two
 * cart-saving methods. Those methods build CartModel lines from static instances of earlier
 * booking pages and from Application.Current.Properties.
 */
namespace BaseXamarinApp.Views.Appointment
{
    using BaseXamarinApp.Business;
    using BaseXamarinApp.Model;
    using BaseXamarinApp.Views.PopUp;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppointmentItemShowFormPage : ContentPage
    {
        /// <summary>
        /// Cart service behind every SavetoCart call in both save methods. Each page pushed from
        /// here resolves its own ICartBusiness from App rather than reusing this one.
        /// </summary>
        private readonly ICartBusiness _cartBusiness;
        /// <summary>
        /// The form or agreement currently shown or skipped. The constructor or skip_Clicked sets
        /// it. The web view callback marks it submitted and uses its Type and Id to update the
        /// matching list.
        /// </summary>
        private FormsAgreementModel _formsModel;
        /// <summary>
        /// Forms and agreements for this booking, handed unchanged to every chained instance of
        /// this page. The IsSubmitted flags set here therefore decide what the next instance shows
        /// and when the chain ends.
        /// </summary>
        private ItemFormsAgreementsModel _appointmentFormsAgreementsModel;
        /// <summary>
        /// Built from the chosen item's WebVwURLSource. new Uri throws on null or on text that is
        /// not an absolute URI, so a bad URL fails before the web view gets it.
        /// </summary>
        private Uri _uri;
        /// <summary>
        /// Read from Application.Current.Properties in the constructor. CallbackMethod compares it
        /// as text with "2669" to pick the page used for continued shopping.
        /// </summary>
        public string _providerId;
        /// <summary>
        /// Guests added to the booking. They go onto each slot's cart line only when the list is
        /// non-null and non-empty, and they are passed on to chained pages and to the payment
        /// options page.
        /// </summary>
        private List<AppointmentGuestPersonItemModel> _myAdditionalPeopleList;
        /// <summary>
        /// Parsed from the appointmentsPurchase argument, or 0 when that argument is null. It is
        /// the Quantity of the single cart line in the no-slot-selection paths. It is passed on as
        /// text, so a chained page receives "0" and parses it back to 0.
        /// </summary>
        private int _appointmentsPurchase;
        /// <summary>
        /// The chosen service item. Its NewBookingProcess, NoSlotSelection and payment-check values
        /// pick the branches in both save methods, and its additional-person and advance-booking
        /// values are copied into the booking line.
        /// </summary>
        private AppointmentItemModel _selectedAppoinmentItemModel;
        /// <summary>
        /// Set for the item being shown and read only in OnNavigated, after the web view finishes a
        /// load.
        /// </summary>
        private bool isSkipvisible;
        /// <summary>
        /// Parsed from the maxallowSelected argument, or 0 when it is null. It becomes
        /// AdditionalPersonmaxallow only when no person list page instance exists.
        /// </summary>
        internal int _maxallowSelected;
        /// <summary>
        /// API slot time from the latest slot-loop iteration in saveCartDetailsPackage. Add-on
        /// lines copy it into their Slot field.
        /// </summary>
        private DateTime SlotNameInput;

        /// <summary>
        /// Decides what this instance does: show the first pending form, else the first pending
        /// agreement, else save the cart at once. The numeric arguments arrive as strings and go
        /// through Int32.Parse, which throws on text such as "abc"; a null argument skips parsing
        /// and leaves 0.
        /// </summary>
        public AppointmentItemShowFormPage(ICartBusiness cartBusiness
            ,ItemFormsAgreementsModel appointmentFormsAgreementsModel
            , List<AppointmentGuestPersonItemModel> myAdditionalPeopleList = null
            , AppointmentItemModel serviceSelectedItem = null, string appointmentsPurchase = null, string maxallowSelected = null)
        {
            _cartBusiness = cartBusiness;
            _appointmentFormsAgreementsModel = appointmentFormsAgreementsModel;
            // The ProviderId key must exist in Properties, or the indexer throws before any other
            // field is set.
            _providerId = Xamarin.Forms.Application.Current.Properties["ProviderId"].ToString();
            _myAdditionalPeopleList = myAdditionalPeopleList;
            _selectedAppoinmentItemModel = serviceSelectedItem;

            if (maxallowSelected != null)
            {
                _maxallowSelected = Int32.Parse(maxallowSelected);
            }

            if (appointmentsPurchase != null)
            {
                _appointmentsPurchase = Int32.Parse(appointmentsPurchase);
            }
            // Must run before title, wvUrl and the loader are touched below, because the
            // XAML-named controls are only created here.
            InitializeComponent();

            // The loader spins from construction until OnNavigated stops it after the web view
            // completes a load.
            appointemnetFromsLoader.IsRunning = true;
            appointemnetFromsLoader.IsVisible = true;

            // Forms take priority. While any form is unsubmitted, agreements are not looked at by
            // this instance.
            if (_appointmentFormsAgreementsModel.FormsList != null)
            {
                // Example: with forms A (submitted) and B (not submitted), Any() is true and B is
                // the item shown.
                if (_appointmentFormsAgreementsModel.FormsList.Where(c => c.IsSubmitted == false).Any())
                {
                    // Appends the item kind to whatever title text the XAML set.
                    title.Text = title.Text + "form";
                    // _formsModel and _uri come from the same first unsubmitted entry. The query
                    // runs again for each of them against an unchanged list, so both resolve to
                    // that entry.
                    _formsModel = _appointmentFormsAgreementsModel.FormsList.Where(c => c.IsSubmitted == false).FirstOrDefault();
                    _uri = new Uri(_appointmentFormsAgreementsModel.FormsList.Where(c => c.IsSubmitted == false).FirstOrDefault().WebVwURLSource);
                    // Setting Source starts the load that raises OnNavigating and later
                    // OnNavigated.
                    wvUrl.Source = _uri.ToString();
                    // This is true when the form being shown has CanSkip equal to "YES".
                    // OnNavigated reads the flag to show or hide the SKIP button.
                    isSkipvisible = _formsModel.CanSkip == "YES";
                    // Returning here leaves the cart untouched. Saving happens later, through the
                    // web view callback or the skip button.
                    return;
                }
            }

            // Reached only when FormsList is null or fully submitted.
            if (_appointmentFormsAgreementsModel.AgreementsList != null)
            {
                if (_appointmentFormsAgreementsModel.AgreementsList.Where(c => c.IsSubmitted == false).Any())
                {
                    // The same title rule as forms, with the agreement kind appended.
                    title.Text = title.Text + "agreement";
                    _formsModel = _appointmentFormsAgreementsModel.AgreementsList.Where(c => c.IsSubmitted == false).FirstOrDefault();
                    _uri = new Uri(_appointmentFormsAgreementsModel.AgreementsList.Where(c => c.IsSubmitted == false).FirstOrDefault().WebVwURLSource);
                    wvUrl.Source = _uri.ToString();
                    // Agreements use the boolean SkipForm of the agreement being shown rather
                    // than the CanSkip string that forms use.
                    isSkipvisible = _formsModel.SkipForm == true;
                    return;
                }
            }

            // With no pending items, the booking is saved straight from the constructor. With an
            // add-on page instance whose isSlected is false, the plain save runs; when isSlected
            // is true, the package save also adds add-ons and products; with no add-on page
            // instance, the plain save runs.
            if (AppointmentAddOnListPage.objAppointmentAddOnListPage != null)
            {
                if (AppointmentAddOnListPage.objAppointmentAddOnListPage != null
                    && AppointmentAddOnListPage.objAppointmentAddOnListPage.isSlected == false)
                {
                    // Not awaited. The async void method runs up to its first await, and the
                    // constructor returns while the cart calls continue.
                    saveCartDetails();
                }
                else
                {
                    saveCartDetailsPackage();
                }
            }
            else
            {
                saveCartDetails();
            }

        }

        /// <summary>
        /// Runs on every appearance, including a return from a pushed page. The web view callback
        /// is registered only after the progress bar animation finishes.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Animates the bar to 0.9 over 900 ms with SpringIn easing. OnNavigated hides the bar,
            // so it only signals that a load is in progress.
            await progress.ProgressTo(0.9, 900, Xamarin.Forms.Easing.SpringIn);


            // The callback is run on the main thread because it changes models and pushes pages.
            // The data it receives is never read, so any call counts as the current item being
            // completed.
            wvUrl.RegisterAction(data => Device.BeginInvokeOnMainThread(async () =>
            {
                // The shown item is flagged first. The list update below then covers every entry
                // that has the same Id.
                _formsModel.IsSubmitted = true;
                if (_formsModel.Type == "form")
                {
                    // Select is used only for its assignment. ToList forces the deferred query to
                    // run, so each entry with the current Id gets IsSubmitted = true; without
                    // ToList no entry would change.
                    _appointmentFormsAgreementsModel.FormsList.Where(c => c.Id == _formsModel.Id).Select(s => s.IsSubmitted = true).ToList();
                }
                // A Type other than form or agreement updates neither list. Only _formsModel
                // itself has been flagged above in that case.
                if (_formsModel.Type == "agreement")
                {
                    _appointmentFormsAgreementsModel.AgreementsList.Where(c => c.Id == _formsModel.Id).Select(s => s.IsSubmitted = true).ToList();

                }
                // If anything is still pending in either list, a fresh instance of this page is
                // pushed with the same shared model, and it shows the next unsubmitted item.
                // Example: two forms and one agreement give three form pages in a row before any
                // save.
                if ((_appointmentFormsAgreementsModel.FormsList != null && _appointmentFormsAgreementsModel.FormsList.Where(c => c.IsSubmitted == false).Any()) || (_appointmentFormsAgreementsModel.AgreementsList != null && _appointmentFormsAgreementsModel.AgreementsList.Where(c => c.IsSubmitted == false).Any()))
                {
                    // _appointmentsPurchase and _maxallowSelected are passed as text to match the
                    // constructor, which parses them back to the same numbers.
                    await Navigation.PushAsync(new AppointmentItemShowFormPage(App.Resolve<ICartBusiness>(), _appointmentFormsAgreementsModel, _myAdditionalPeopleList, _selectedAppoinmentItemModel, _appointmentsPurchase.ToString(), _maxallowSelected.ToString()));
                }

                else
                {
                    // A payment choice is offered only when both checks on the list page are
                    // positive. That branch pushes the payment options page and saves nothing from
                    // here.
                    if (AppointmentListPage.objAppointmentListPage.fullPaymentChk > 0 && AppointmentListPage.objAppointmentListPage.initialDepositChk > 0)
                    {
                        // The payment options page receives the item, the purchase count and the
                        // guest list, and it takes over from this point.
                        await Navigation.PushAsync(new AppointmentPaymentOptionsPage(App.Resolve<IAppointmentBusiness>(), App.Resolve<ICartBusiness>(), _selectedAppoinmentItemModel, _appointmentsPurchase.ToString(),_myAdditionalPeopleList));
                    }
                    else
                    {
                        // The same save choice as in the constructor, made once every form and
                        // agreement is done.
                        if (AppointmentAddOnListPage.objAppointmentAddOnListPage != null)
                        {
                            if (AppointmentAddOnListPage.objAppointmentAddOnListPage != null
                                && AppointmentAddOnListPage.objAppointmentAddOnListPage.isSlected == false)
                            {
                                saveCartDetails();
                            }
                            else
                            {
                                saveCartDetailsPackage();
                            }
                        }
                        else
                        {
                            saveCartDetails();
                        }
                    }
                }
            }));
        }

        /// <summary>
        /// Shows the progress bar for every navigation the web view starts, including links
        /// followed inside the form.
        /// </summary>
        private void OnNavigating(object sender, WebNavigatingEventArgs e)
        {
            progress.IsVisible = true;
        }

        /// <summary>
        /// Runs after each completed load. It hides the progress bar and the initial loader, then
        /// applies the SKIP button state of the current item, so the state is reapplied on every
        /// page inside the form.
        /// </summary>
        private void OnNavigated(object sender, WebNavigatedEventArgs e)
        {
            progress.IsVisible = false;
            appointemnetFromsLoader.IsRunning = false;
            appointemnetFromsLoader.IsVisible = false;
            if (isSkipvisible)
            {
                slSkip.IsVisible = true;
            }
            else
            {
                slSkip.IsVisible = false;
            }
        }
        /// <summary>
        /// Steps back through the web view's own history first. Only when that history is empty
        /// does it pop this page, returning to the previous form page or to the page before the
        /// chain.
        /// </summary>
        private async void OnBackButtonClicked(object sender, EventArgs e)
        {
            if (wvUrl.CanGoBack)
            {
                wvUrl.GoBack();
            }
            else
            {
                await Navigation.PopAsync();
            }
        }

        /// <summary>
        /// Does nothing when the web view has no forward history.
        /// </summary>
        private void OnForwardButtonClicked(object sender, EventArgs e)
        {
            if (wvUrl.CanGoForward)
            {
                wvUrl.GoForward();
            }
        }

        /// <summary>
        /// Adds the booking itself to the cart, with no add-ons or product options. It does
        /// anything only when the list page's serviceId is non-null and converts to a number above
        /// 0; otherwise it returns without a call or a message. Every Properties key and static
        /// page instance it reads must exist, or the exception ends the method in the catch below.
        /// </summary>
        private async void saveCartDetails()
        {
            try
            {
                // Holds the message of the last SavetoCart call. On failure, that message picks
                // the warning shown.
                string responseMsg = string.Empty;
                bool isSuccess = false;
                // One model is filled here and reused for every slot sent below.
                CartModel cartModel = new CartModel();
                // Convert.ToInt32 throws on non-numeric serviceId text, and the outer catch
                // handles that exception.
                if (AppointmentListPage.objAppointmentListPage.serviceId != null
                    && Convert.ToInt32(AppointmentListPage.objAppointmentListPage.serviceId) > 0
                    )
                {

                    // Id is sent as 0 on every booking line built here.
                    cartModel.Id = 0;
                    // Customer, location and provider ids are parsed from text with int.Parse, so
                    // non-numeric values throw into the catch.
                    cartModel.CustomerId = int.Parse(Xamarin.Forms.Application.Current.Properties["customerId"].ToString());
                    cartModel.ItemName = AppointmentListPage.objAppointmentListPage.serviceName.ToString();
                    cartModel.ItemType = "appointments";
                    cartModel.ItemId = int.Parse(AppointmentListPage.objAppointmentListPage.serviceId);
                    cartModel.LocationId = int.Parse(AppointmentListItemPage.objAppointmentListItemPage.locationId);
                    cartModel.LocationName = AppointmentListItemPage.objAppointmentListItemPage.locationName.ToString();
                    cartModel.ProviderId = int.Parse(Xamarin.Forms.Application.Current.Properties["ProviderId"].ToString());
                    // In the new booking process, the resource is set per selected slot inside the
                    // loop below, so it is skipped here.
                    if (!_selectedAppoinmentItemModel.NewBookingProcess)
                    {
                        // Without a slot list page, the provider list page supplies the resource.
                        if (AppointmentSlotListNewPage.objAppointmentSlotListNewPage == null)
                        {
                            cartModel.ResourceId = AppointmentProviderListPage.objAppointmentProviderListPage.providerId;
                            cartModel.ResourceName = AppointmentProviderListPage.objAppointmentProviderListPage.providerName.ToString();
                        }
                        else
                        {
                            // With a slot list page, its resource is used unless its text form is
                            // empty, and then the provider list page is the fallback. Example: a
                            // resourceId that prints as 12 gives "12", and an empty one gives the
                            // provider's id.
                            cartModel.ResourceId = string.IsNullOrEmpty(AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceId.ToString()) ? AppointmentProviderListPage.objAppointmentProviderListPage.providerId : AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceId.ToString();
                            cartModel.ResourceName = string.IsNullOrEmpty(AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceName?.ToString()) ? AppointmentProviderListPage.objAppointmentProviderListPage.providerName.ToString() : AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceName.ToString();
                        }

                    }
                    cartModel.IsService = true;
                    // Sent as the text "1" or "0", not as a boolean.
                    cartModel.IsGroupOnService = AppointmentListItemPage.objAppointmentListItemPage._isGroupOn ? "1" : "0";
                    cartModel.ImageName = AppointmentListPage.objAppointmentListPage.imageUrl;
                    // MemberId is read through the person list page instance only when that page
                    // exists.
                    if (AppointmentPersonListPage.objAppointmentPersonListPage != null)
                    {
                        cartModel.MemberId = int.Parse(AppointmentPersonListPage.objAppointmentPersonListPage.memberId.ToString());
                    }
                    // Additional-person and advance-booking settings are copied straight from the
                    // selected item, so each slot line carries the same values.
                    cartModel.AdditionalPrice = _selectedAppoinmentItemModel.AdditionalPersonPrice;
                    cartModel.AdditionalPersonBeNamed = _selectedAppoinmentItemModel.AdditionalPersonBeNamed;
                    if (AppointmentPersonListPage.objAppointmentPersonListPage != null)
                    {
                        cartModel.AdditionalPersonmaxallow = AppointmentPersonListPage.objAppointmentPersonListPage._maxallowSelected;
                    }
                    else
                    {
                        cartModel.AdditionalPersonmaxallow = _maxallowSelected;
                    }
                    cartModel.AdditionalPersonFromOnline = _selectedAppoinmentItemModel.AdditionalPersonFromOnline;
                    cartModel.AdvanceBooking = _selectedAppoinmentItemModel.AdvanceBooking;
                    cartModel.AdvanceBookingFee = _selectedAppoinmentItemModel.AdvanceBookingFee;

                    // A no-slot service adds one line whose Quantity is the purchase count. A slot
                    // service adds one line per selected slot, each with Quantity 1.
                    if (_selectedAppoinmentItemModel.NoSlotSelection)
                    {
                        // Price comes from serviceCost only when the list page instance exists and
                        // displayPrice is positive; otherwise the line is sent at price 0.
                        // double.Parse uses the current culture, so the text must use that
                        // culture's decimal separator.
                        if (AppointmentListPage.objAppointmentListPage != null && AppointmentListPage.objAppointmentListPage.displayPrice > 0)
                        {
                            double price = double.Parse(AppointmentListPage.objAppointmentListPage.serviceCost.ToString());
                            cartModel.Price = price;
                            // When both checks are positive, initialDeposit is false. When only
                            // InitialDepositChk is positive, it is true. When only FullPaymentChk
                            // is positive, the model's default is kept. Example: checks 1 and 1
                            // give false, and 0 and 1 give true.
                            if (_selectedAppoinmentItemModel.FullPaymentChk > 0 && _selectedAppoinmentItemModel.InitialDepositChk > 0)
                            {

                                cartModel.initialDeposit = false;
                            }
                            else
                            {
                                if (_selectedAppoinmentItemModel.InitialDepositChk > 0)
                                {
                                    cartModel.initialDeposit = true;
                                }
                            }
                        }
                        else
                        {
                            cartModel.Price = 0;

                        }
                        // The purchase count parsed in the constructor, or 0 when none was passed.
                        cartModel.Quantity = _appointmentsPurchase;
                        // The customer name and API key are read from Properties for each call. A
                        // missing key throws and ends the method in the catch.
                        var result = await _cartBusiness.SavetoCart(Xamarin.Forms.Application.Current.Properties["CustomerName"].ToString(), Xamarin.Forms.Application.Current.Properties["apiKey"].ToString(), cartModel);
                        responseMsg = result.message;
                        // A save counts as accepted only when the trimmed, upper-cased message
                        // equals CART ADDED. " Cart added " passes, but "Cart added successfully"
                        // does not.
                        if (result.message.Trim().ToUpper() == "CART ADDED")
                        {
                            string cartId = result.cartId;
                            isSuccess = true;
                        }
                        else
                        {
                            isSuccess = false;
                        }
                    }
                    else
                    {

                        // Slot services use the same price and deposit rules as the no-slot branch
                        // above.
                        if (AppointmentListPage.objAppointmentListPage != null && AppointmentListPage.objAppointmentListPage.displayPrice > 0)
                        {
                            double price = double.Parse(AppointmentListPage.objAppointmentListPage.serviceCost.ToString());
                            cartModel.Price = price;

                            if (_selectedAppoinmentItemModel.FullPaymentChk > 0 && _selectedAppoinmentItemModel.InitialDepositChk > 0)
                            {

                                cartModel.initialDeposit = false;
                            }
                            else
                            {
                                if (_selectedAppoinmentItemModel.InitialDepositChk > 0)
                                {
                                    cartModel.initialDeposit = true;
                                }
                            }
                        }
                        else
                        {
                            cartModel.Price = 0;
                        }
                        // Each slot is a separate line with Quantity 1, so booking three slots
                        // sends three requests.
                        cartModel.Quantity = 1;
                        // Package fields are set only when the popup instance exists and its
                        // dontReedem text is exactly "Reedem". The same ids then go on every
                        // slot's line.
                        if (PackagesListPopupView.objPackagesListPopupView != null
                            && PackagesListPopupView.objPackagesListPopupView.dontReedem == "Reedem")
                        {
                            cartModel.PackageEnrollmentId = PackagesListPopupView.objPackagesListPopupView.packageEnrollmentId;
                            cartModel.PackageItemId = PackagesListPopupView.objPackagesListPopupView.packageItemId;
                        }

                        // The new booking process reads the slots chosen on the provider slots
                        // page, and each slot has its own resource. The older process reads the
                        // slot list page's distinct list and keeps the resource set above.
                        if (_selectedAppoinmentItemModel.NewBookingProcess)
                        {
                            // The same cartModel is changed and sent once per slot. Fields not set
                            // inside the loop keep their earlier values.
                            for (int i = 0; i <= AppointmentProviderSlotsListPage.objAppointmentProviderSlotsListPage.objuserSelectedSlots.Count - 1; i++)
                            {

                                // Each slot string holds two date-times separated by "$": the
                                // displayed slot first, then the slot name for the API. Text
                                // without "$" makes the [1] index throw, and Convert.ToDateTime
                                // throws on text it cannot parse in the current culture.
                                var resultFromDistinct = AppointmentProviderSlotsListPage.objAppointmentProviderSlotsListPage.objuserSelectedSlots[i].SelectedDateSlot.ToString().Split("$").ToList();
                                DateTime dt = Convert.ToDateTime(resultFromDistinct[0]);
                                // Both values are rewritten as MMM dd yyyy hh:mm tt, a 12-hour
                                // clock with AM/PM, so a time of 14:05 prints as 02:05 PM.
                                cartModel.Slot = dt.ToString("MMM dd yyyy hh:mm tt");
                                DateTime slotName = Convert.ToDateTime(resultFromDistinct[1]);
                                cartModel.APISlotName = slotName.ToString("MMM dd yyyy hh:mm tt");
                                cartModel.TimeZoneName = AppointmentProviderSlotsListPage.objAppointmentProviderSlotsListPage._timeZoneName;
                                // The resource comes from the chosen slot, so slots with different
                                // resources produce lines with different resources.
                                cartModel.ResourceId = AppointmentProviderSlotsListPage.objAppointmentProviderSlotsListPage.objuserSelectedSlots[i].ResourceId;
                                cartModel.ResourceName = AppointmentProviderSlotsListPage.objAppointmentProviderSlotsListPage.objuserSelectedSlots[i].ResourceName.ToString();
                                // Guests are attached only when the list is non-null and
                                // non-empty; otherwise AdditionalAppointments is left as it was.
                                if (_myAdditionalPeopleList != null && _myAdditionalPeopleList.Count > 0)
                                {
                                    cartModel.AdditionalAppointments = _myAdditionalPeopleList;
                                }
                                var result = await _cartBusiness.SavetoCart(Xamarin.Forms.Application.Current.Properties["CustomerName"].ToString(), Xamarin.Forms.Application.Current.Properties["apiKey"].ToString(), cartModel);
                                responseMsg = result.message;
                                // Each accepted slot sets isSuccess to true.
                                if (result.message.Trim().ToUpper() == "CART ADDED")
                                {
                                    isSuccess = true;
                                }
                                else
                                {
                                    // A rejected slot stops the loop, so later slots are not sent,
                                    // and slots already sent are not withdrawn.
                                    break;
                                }
                            }

                        }
                        else
                        {
                            // Slot strings here come from the slot list page's distinct collection
                            // and are parsed the same way. TimeZoneName comes from that same page.
                            for (int i = 0; i <= AppointmentSlotListNewPage.objAppointmentSlotListNewPage.distinct.Count - 1; i++)
                            {

                                var resultFromDistinct = AppointmentSlotListNewPage.objAppointmentSlotListNewPage.distinct[i].ToString().Split("$").ToList();
                                DateTime dt = Convert.ToDateTime(resultFromDistinct[0]);
                                cartModel.Slot = dt.ToString("MMM dd yyyy hh:mm tt");
                                DateTime slotName = Convert.ToDateTime(resultFromDistinct[1]);
                                cartModel.APISlotName = slotName.ToString("MMM dd yyyy hh:mm tt");
                                cartModel.TimeZoneName = AppointmentSlotListNewPage.objAppointmentSlotListNewPage.timeZoneName;
                                if (_myAdditionalPeopleList != null && _myAdditionalPeopleList.Count > 0)
                                {
                                    cartModel.AdditionalAppointments = _myAdditionalPeopleList;
                                }
                                var result = await _cartBusiness.SavetoCart(Xamarin.Forms.Application.Current.Properties["CustomerName"].ToString(), Xamarin.Forms.Application.Current.Properties["apiKey"].ToString(), cartModel);
                                responseMsg = result.message;
                                if (result.message.Trim().ToUpper() == "CART ADDED")
                                {
                                    isSuccess = true;
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }


                    }

                    // On success, the checkout popup is started without being awaited, and the
                    // cart countdown flag is stored in Properties as the text "True".
                    if (isSuccess)
                    {
                        ShowCheckOutPopup();
                        Xamarin.Forms.Application.Current.Properties["IsCountDownTimerStart"] = "True";
                    }
                    else
                    {
                        // Only messages that contain DUPLICATE or PAYMENT, in any case, produce an
                        // alert. Any other rejection ends without a message.
                        if (responseMsg.ToUpper().Contains("DUPLICATE"))
                        {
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
                // Any exception is only written to debug output, whether it comes from parsing, a
                // missing Properties key, a null page instance or the cart service. As an async
                // void method, this has no Task that a caller could observe.
                System.Diagnostics.Debug.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Saves the same booking line as saveCartDetails, then the add-ons and product options
        /// chosen on the add-on page. Each of these is its own cart line, linked through
        /// ParentCartId to the booking line's cart id. In the slot paths, the add-ons and products
        /// are sent again for every slot, right after that slot's booking line.
        /// </summary>
        private async void saveCartDetailsPackage()
        {
            try
            {
                // Stays "0" until a booking line is accepted. After that it holds the cart id
                // returned for that line, and each following add-on and product line carries it.
                string parentCartId = "0";
                string responseMsg = string.Empty;
                bool isSuccess = false;
                CartModel cartModel = new CartModel();
                // The same entry condition as saveCartDetails: a null or non-positive serviceId
                // skips everything.
                if (AppointmentListPage.objAppointmentListPage.serviceId != null
                    && Convert.ToInt32(AppointmentListPage.objAppointmentListPage.serviceId) > 0
                    )
                {
                    cartModel.Id = 0;
                    cartModel.CustomerId = int.Parse(Xamarin.Forms.Application.Current.Properties["customerId"].ToString());
                    cartModel.ItemName = AppointmentListPage.objAppointmentListPage.serviceName.ToString();
                    cartModel.ItemType = "appointments";
                    cartModel.ItemId = int.Parse(AppointmentListPage.objAppointmentListPage.serviceId);
                    cartModel.LocationId = int.Parse(AppointmentListItemPage.objAppointmentListItemPage.locationId);
                    cartModel.LocationName = AppointmentListItemPage.objAppointmentListItemPage.locationName.ToString();
                    cartModel.ProviderId = int.Parse(Xamarin.Forms.Application.Current.Properties["ProviderId"].ToString());

                    // Resource selection follows the same rule as in saveCartDetails.
                    if (!_selectedAppoinmentItemModel.NewBookingProcess)
                    {
                        if (AppointmentSlotListNewPage.objAppointmentSlotListNewPage == null)
                        {
                            cartModel.ResourceId = AppointmentProviderListPage.objAppointmentProviderListPage.providerId;
                            cartModel.ResourceName = AppointmentProviderListPage.objAppointmentProviderListPage.providerName.ToString();
                        }
                        else
                        {
                            cartModel.ResourceId = string.IsNullOrEmpty(AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceId.ToString()) ? AppointmentProviderListPage.objAppointmentProviderListPage.providerId : AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceId.ToString();
                            cartModel.ResourceName = string.IsNullOrEmpty(AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceName?.ToString()) ? AppointmentProviderListPage.objAppointmentProviderListPage.providerName.ToString() : AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceName.ToString();
                        }

                    }

                    cartModel.IsService = true;
                    cartModel.IsGroupOnService = AppointmentListItemPage.objAppointmentListItemPage._isGroupOn ? "1" : "0";
                    cartModel.ImageName = AppointmentListPage.objAppointmentListPage.imageUrl;
                    if (AppointmentPersonListPage.objAppointmentPersonListPage != null)
                    {
                        cartModel.MemberId = int.Parse(AppointmentPersonListPage.objAppointmentPersonListPage.memberId.ToString());
                    }
                    cartModel.AdditionalPrice = _selectedAppoinmentItemModel.AdditionalPersonPrice;
                    cartModel.AdditionalPersonBeNamed = _selectedAppoinmentItemModel.AdditionalPersonBeNamed;
                    if (AppointmentPersonListPage.objAppointmentPersonListPage != null)
                    {
                        cartModel.AdditionalPersonmaxallow = AppointmentPersonListPage.objAppointmentPersonListPage._maxallowSelected;
                    }
                    else
                    {
                        cartModel.AdditionalPersonmaxallow = _maxallowSelected;
                    }
                    cartModel.AdditionalPersonFromOnline = _selectedAppoinmentItemModel.AdditionalPersonFromOnline;
                    cartModel.AdvanceBooking = _selectedAppoinmentItemModel.AdvanceBooking;
                    cartModel.AdvanceBookingFee = _selectedAppoinmentItemModel.AdvanceBookingFee;

                    // No-slot path: one booking line, then all add-ons and products once, if that
                    // line was accepted.
                    if (_selectedAppoinmentItemModel.NoSlotSelection)
                    {
                        if (AppointmentListPage.objAppointmentListPage != null && AppointmentListPage.objAppointmentListPage.displayPrice > 0)
                        {
                            double price = double.Parse(AppointmentListPage.objAppointmentListPage.serviceCost.ToString());
                            cartModel.Price = price;

                            if (_selectedAppoinmentItemModel.FullPaymentChk > 0 && _selectedAppoinmentItemModel.InitialDepositChk > 0)
                            {

                                cartModel.initialDeposit = false;
                            }
                            else
                            {
                                if (_selectedAppoinmentItemModel.InitialDepositChk > 0)
                                {
                                    cartModel.initialDeposit = true;
                                }
                            }
                        }
                        else
                        {
                            cartModel.Price = 0;
                        }
                        cartModel.Quantity = _appointmentsPurchase;
                        // The booking line has to be saved first, because its returned cartId is
                        // needed as the parent of the lines after it.
                        var result = await _cartBusiness.SavetoCart(Xamarin.Forms.Application.Current.Properties["CustomerName"].ToString(), Xamarin.Forms.Application.Current.Properties["apiKey"].ToString(), cartModel);
                        responseMsg = result.message;
                        if (result.message.Trim().ToUpper() == "CART ADDED")
                        {
                            // The returned cartId becomes the parent of every add-on and product
                            // line below.
                            parentCartId = result.cartId;
                            isSuccess = true;
                        }
                        else
                        {
                            isSuccess = false;
                        }

                        // Add-ons and products need the add-on page instance. When its lists are
                        // null or empty, their loops are skipped and isSuccess stays true from the
                        // booking line.
                        if (isSuccess && AppointmentAddOnListPage.objAppointmentAddOnListPage != null)
                        {
                            if (AppointmentAddOnListPage.objAppointmentAddOnListPage.selectedAppointmentsAddOnsModelList != null
                                && AppointmentAddOnListPage.objAppointmentAddOnListPage.selectedAppointmentsAddOnsModelList.Count > 0)
                            {
                                // An exception inside the add-on loop is only written to the
                                // debug output. The main appointment line stays in the cart, and
                                // the method goes on to products and then to the popup decision.
                                // A rejected add-on marks the result failed and skips products.
                                try
                                {
                                    // One CartModel is reused for all add-ons. Each iteration
                                    // overwrites the fields it sets, and fields never set keep
                                    // their defaults, so Id stays at its default.
                                    var cartModel1 = new CartModel();
                                    foreach (AppointmentAddOnItemModel objAppointmentAddOnItemModel in AppointmentAddOnListPage.objAppointmentAddOnListPage.selectedAppointmentsAddOnsModelList)
                                    {
                                        // The add-on's item id is matched against the list page's
                                        // groups by GroupId, with int.Parse running inside the
                                        // predicate. A matching group supplies the image;
                                        // otherwise the add-on's own image is used.
                                        var additionalService = AppointmentListPage.objAppointmentListPage._allGroups.Where(c => c.GroupId == int.Parse(objAppointmentAddOnItemModel.AddonItemId)).FirstOrDefault();
                                        cartModel1.CustomerId = int.Parse(Xamarin.Forms.Application.Current.Properties["customerId"].ToString());
                                        cartModel1.ProviderId =int.Parse( Xamarin.Forms.Application.Current.Properties["ProviderId"].ToString());
                                        cartModel1.ItemName = objAppointmentAddOnItemModel.AddonName;
                                        cartModel1.ItemType = "appointments";
                                        // ItemId is the add-on's item id, while addonId and
                                        // InventoryId both take the add-on record's own Id.
                                        cartModel1.ItemId = int.Parse(objAppointmentAddOnItemModel.AddonItemId);
                                        cartModel1.addonId = int.Parse(objAppointmentAddOnItemModel.Id);
                                        cartModel1.Price = objAppointmentAddOnItemModel.AddonPrice;
                                        // Slot is read from SlotNameInput, which only the slot
                                        // loops in this method assign.
                                        cartModel1.Slot = SlotNameInput.ToString("MMM dd yyyy hh:mm tt");
                                        cartModel1.IsProduct = false;
                                        cartModel1.IsClass = false;
                                        cartModel1.IsService = true;
                                        cartModel1.IsAddOn = true;
                                        cartModel1.InventoryId = int.Parse(objAppointmentAddOnItemModel.Id);
                                        cartModel1.LocationId = int.Parse(AppointmentListItemPage.objAppointmentListItemPage.locationId);
                                        cartModel1.LocationName = AppointmentListItemPage.objAppointmentListItemPage.locationName.ToString();
                                        cartModel1.Quantity = 1;
                                        // The add-on takes the resource already set on the booking
                                        // line.
                                        cartModel1.ResourceId = cartModel.ResourceId;
                                        cartModel1.ResourceName = cartModel.ResourceName;

                                        if (additionalService != null)
                                        {
                                            cartModel1.ImageName = additionalService.Image;
                                        }
                                        else
                                        {
                                            cartModel1.ImageName = objAppointmentAddOnItemModel.Image;
                                        }
                                        cartModel1.ParentCartId = parentCartId;
                                        var result1 = await _cartBusiness.SavetoCart(Xamarin.Forms.Application.Current.Properties["CustomerName"].ToString(), Xamarin.Forms.Application.Current.Properties["apiKey"].ToString(), cartModel1);
                                        responseMsg = result1.message;
                                        // A rejected add-on sets isSuccess to false and ends the
                                        // add-on loop, which also keeps the product block from
                                        // running.
                                        if (result1.message.Trim().ToUpper() == "CART ADDED")
                                        {
                                            isSuccess = true;
                                        }
                                        else
                                        {
                                            isSuccess = false;
                                            break;
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    System.Diagnostics.Debug.WriteLine(ex.Message);
                                }
                            }

                            // Product options are sent only if the booking line and every add-on
                            // before them were accepted.
                            if (isSuccess && AppointmentAddOnListPage.objAppointmentAddOnListPage.listProductOptionAddon != null
                                && AppointmentAddOnListPage.objAppointmentAddOnListPage.listProductOptionAddon.Count > 0)
                            {
                                try
                                {
                                    var cartModel1 = new CartModel();
                                    // A single model is reused for each product option, just as
                                    // for add-ons.
                                    foreach (AppointmentProductOptionsItemModel objAppointmentProductOptionsItemModel in AppointmentAddOnListPage.objAppointmentAddOnListPage.listProductOptionAddon)
                                    {
                                        cartModel1.Id = 0;
                                        cartModel1.CustomerId = int.Parse(Xamarin.Forms.Application.Current.Properties["customerId"].ToString());
                                        cartModel1.ProviderId = int.Parse(Xamarin.Forms.Application.Current.Properties["ProviderId"].ToString());
                                        cartModel1.ItemName = objAppointmentProductOptionsItemModel.AddonName;
                                        // Products are typed as product and flagged IsProduct with
                                        // IsService false, unlike add-ons, which are appointment
                                        // lines.
                                        cartModel1.ItemType = "product";
                                        cartModel1.ItemId = int.Parse(objAppointmentProductOptionsItemModel.AddonId);
                                        // The line price adds the surcharge to the option price,
                                        // so 10 plus 2.5 is sent as 12.5.
                                        cartModel1.Price = objAppointmentProductOptionsItemModel.AddonPrice + objAppointmentProductOptionsItemModel.Surcharge;
                                        cartModel1.DeliveryPrice = 0;
                                        // Quantity is parsed from the option's text. Non-numeric
                                        // text throws, and the surrounding catch logs it.
                                        cartModel1.Quantity = int.Parse(objAppointmentProductOptionsItemModel.Quantity);
                                        cartModel1.IsProduct = true;
                                        cartModel1.IsClass = false;
                                        cartModel1.IsService = false;
                                        cartModel1.IsAddOn = true;
                                        cartModel1.InventoryId = int.Parse(objAppointmentProductOptionsItemModel.InventoryId);
                                        cartModel1.ImageName = objAppointmentProductOptionsItemModel.Image;
                                        // Defaults to "0". It is set to "1" when the shipping
                                        // option is home delivery, ship to address or point of
                                        // pickup, and it stays "0" for any other value.
                                        cartModel1.IsShippingProductsAvaialble = "0";
                                        cartModel1.ParentCartId = parentCartId;
                                        if (objAppointmentProductOptionsItemModel.ShippingOption == (int)ShippingTypeEnum.HOME_DELIVERY || objAppointmentProductOptionsItemModel.ShippingOption == (int)ShippingTypeEnum.SHIP_TO_ADDRESS || objAppointmentProductOptionsItemModel.ShippingOption == (int)ShippingTypeEnum.POINT_OF_PICKUP)
                                        {
                                            cartModel1.IsShippingProductsAvaialble = "1";
                                        }
                                        // When a review page instance exists, its default-shipping
                                        // address is attached. FirstOrDefault gives null when no
                                        // address is marked as default.
                                        if (AppointmentReviewPage.objAppointmentReviewPage != null)
                                        {
                                            cartModel1.AddressDetailsModel = AppointmentReviewPage.objAppointmentReviewPage._addressDetailsModelList.Where(x => x.DefaultShipping == true).FirstOrDefault();
                                        }
                                        var result1 = await _cartBusiness.SavetoCart(Xamarin.Forms.Application.Current.Properties["CustomerName"].ToString(), Xamarin.Forms.Application.Current.Properties["apiKey"].ToString(), cartModel1);
                                        responseMsg = result1.message;
                                        if (result1.message.Trim().ToUpper() == "CART ADDED")
                                        {
                                            isSuccess = true;
                                        }
                                        else
                                        {
                                            isSuccess = false;
                                            break;
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    System.Diagnostics.Debug.WriteLine(ex.Message);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Slot-path pricing, deposit and package fields follow the same rules as
                        // in saveCartDetails.
                        if (AppointmentListPage.objAppointmentListPage != null && AppointmentListPage.objAppointmentListPage.displayPrice > 0)
                        {
                            double price = double.Parse(AppointmentListPage.objAppointmentListPage.serviceCost.ToString());
                            cartModel.Price = price;

                            if (_selectedAppoinmentItemModel.FullPaymentChk > 0 && _selectedAppoinmentItemModel.InitialDepositChk > 0)
                            {

                                cartModel.initialDeposit = false;
                            }
                            else
                            {
                                if (_selectedAppoinmentItemModel.InitialDepositChk > 0)
                                {
                                    cartModel.initialDeposit = true;
                                }
                            }
                        }
                        else
                        {
                            cartModel.Price = 0;
                        }

                        cartModel.Quantity = 1;
                        if (PackagesListPopupView.objPackagesListPopupView != null
                            && PackagesListPopupView.objPackagesListPopupView.dontReedem == "Reedem")
                        {
                            cartModel.PackageEnrollmentId = PackagesListPopupView.objPackagesListPopupView.packageEnrollmentId;
                            cartModel.PackageItemId = PackagesListPopupView.objPackagesListPopupView.packageItemId;
                        }

                        // For each slot, its booking line is saved first. Only when that line is
                        // accepted are all add-ons and products added under its cart id. Example:
                        // two slots with three add-ons send two booking lines and six add-on
                        // lines.
                        if (_selectedAppoinmentItemModel.NewBookingProcess)
                        {
                            for (int i = 0; i <= AppointmentProviderSlotsListPage.objAppointmentProviderSlotsListPage.objuserSelectedSlots.Count - 1; i++)
                            {
                                var resultFromDistinct = AppointmentProviderSlotsListPage.objAppointmentProviderSlotsListPage.objuserSelectedSlots[i].SelectedDateSlot.ToString().Split("$").ToList();
                                DateTime dt = Convert.ToDateTime(resultFromDistinct[0]);
                                cartModel.Slot = dt.ToString("MMM dd yyyy hh:mm tt");
                                // Stored in the field so the add-on lines for this slot use this
                                // slot's API time.
                                SlotNameInput = Convert.ToDateTime(resultFromDistinct[1]);
                                cartModel.APISlotName = SlotNameInput.ToString("MMM dd yyyy hh:mm tt");
                                cartModel.TimeZoneName = AppointmentProviderSlotsListPage.objAppointmentProviderSlotsListPage._timeZoneName;
                                // The booking line takes the slot's resource, and the add-ons
                                // below copy it from cartModel.
                                cartModel.ResourceId = AppointmentProviderSlotsListPage.objAppointmentProviderSlotsListPage.objuserSelectedSlots[i].ResourceId;
                                cartModel.ResourceName = AppointmentProviderSlotsListPage.objAppointmentProviderSlotsListPage.objuserSelectedSlots[i].ResourceName.ToString();
                                if (_myAdditionalPeopleList != null && _myAdditionalPeopleList.Count > 0)
                                {
                                    cartModel.AdditionalAppointments = _myAdditionalPeopleList;
                                }
                                var result = await _cartBusiness.SavetoCart(Xamarin.Forms.Application.Current.Properties["CustomerName"].ToString(), Xamarin.Forms.Application.Current.Properties["apiKey"].ToString(), cartModel);
                                responseMsg = result.message;
                                if (result.message.Trim().ToUpper() == "CART ADDED")
                                {
                                    // Each accepted slot replaces parentCartId, so add-ons always
                                    // hang under the slot just saved.
                                    parentCartId = result.cartId;
                                    isSuccess = true;
                                    // isSuccess is always true at this point, so the condition
                                    // depends only on the add-on page instance.
                                    if (isSuccess && AppointmentAddOnListPage.objAppointmentAddOnListPage != null)
                                    {
                                        if (AppointmentAddOnListPage.objAppointmentAddOnListPage.selectedAppointmentsAddOnsModelList != null
                                            && AppointmentAddOnListPage.objAppointmentAddOnListPage.selectedAppointmentsAddOnsModelList.Count > 0)
                                        {
                                            try
                                            {
                                                // A new add-on model is created for each slot, and
                                                // the same model is reused across that slot's
                                                // add-ons.
                                                var cartModel1 = new CartModel();
                                                foreach (AppointmentAddOnItemModel objAppointmentAddOnItemModel in AppointmentAddOnListPage.objAppointmentAddOnListPage.selectedAppointmentsAddOnsModelList)
                                                {
                                                    var additionalService = AppointmentListPage.objAppointmentListPage._allGroups.Where(c => c.GroupId == int.Parse(objAppointmentAddOnItemModel.AddonItemId)).FirstOrDefault();
                                                    cartModel1.CustomerId = int.Parse(Xamarin.Forms.Application.Current.Properties["customerId"].ToString());
                                                    cartModel1.ProviderId = int.Parse(Xamarin.Forms.Application.Current.Properties["ProviderId"].ToString());
                                                    cartModel1.ItemName = objAppointmentAddOnItemModel.AddonName;
                                                    cartModel1.ItemType = "appointments";
                                                    cartModel1.ItemId = int.Parse(objAppointmentAddOnItemModel.AddonItemId);
                                                    cartModel1.addonId = int.Parse(objAppointmentAddOnItemModel.Id);
                                                    cartModel1.Slot = SlotNameInput.ToString("MMM dd yyyy hh:mm tt");
                                                    cartModel1.IsProduct = false;
                                                    cartModel1.IsClass = false;
                                                    cartModel1.IsService = true;
                                                    cartModel1.IsAddOn = true;
                                                    cartModel1.InventoryId = int.Parse(objAppointmentAddOnItemModel.Id);
                                                    cartModel1.LocationId = int.Parse(AppointmentListItemPage.objAppointmentListItemPage.locationId);
                                                    cartModel1.LocationName = AppointmentListItemPage.objAppointmentListItemPage.locationName.ToString();
                                                    // In the new booking process, add-ons take the
                                                    // resource of the slot they were saved with.
                                                    cartModel1.ResourceId = cartModel.ResourceId;
                                                    cartModel1.ResourceName = cartModel.ResourceName;
                                                    if (additionalService != null)
                                                    {
                                                        cartModel1.ImageName = additionalService.Image;
                                                    }
                                                    else
                                                    {
                                                        cartModel1.ImageName = objAppointmentAddOnItemModel.Image;
                                                    }
                                                    // The add-on price is sent unchanged, with Quantity
                                                    // 1.
                                                    cartModel1.Price = objAppointmentAddOnItemModel.AddonPrice;
                                                    cartModel1.Quantity = 1;
                                                    cartModel1.ParentCartId = parentCartId;
                                                    var result1 = await _cartBusiness.SavetoCart(Xamarin.Forms.Application.Current.Properties["CustomerName"].ToString(), Xamarin.Forms.Application.Current.Properties["apiKey"].ToString(), cartModel1);
                                                    responseMsg = result1.message;
                                                    if (result1.message.Trim().ToUpper() == "CART ADDED")
                                                    {
                                                        isSuccess = true;
                                                    }
                                                    else
                                                    {
                                                        isSuccess = false;
                                                        // A rejected add-on ends only the add-on loop and
                                                        // skips this slot's products. The slot loop goes on
                                                        // to the next slot, whose accepted booking line sets
                                                        // isSuccess to true again.
                                                        break;
                                                    }
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                System.Diagnostics.Debug.WriteLine(ex.Message);
                                            }
                                        }

                                        if (isSuccess && AppointmentAddOnListPage.objAppointmentAddOnListPage.listProductOptionAddon != null
                                            && AppointmentAddOnListPage.objAppointmentAddOnListPage.listProductOptionAddon.Count > 0)
                                        {
                                            try
                                            {
                                                var cartModel1 = new CartModel();
                                                foreach (AppointmentProductOptionsItemModel objAppointmentProductOptionsItemModel in AppointmentAddOnListPage.objAppointmentAddOnListPage.listProductOptionAddon)
                                                {
                                                    cartModel1.Id = 0;
                                                    cartModel1.CustomerId = int.Parse(Xamarin.Forms.Application.Current.Properties["customerId"].ToString());
                                                    cartModel1.ProviderId = int.Parse(Xamarin.Forms.Application.Current.Properties["ProviderId"].ToString());
                                                    cartModel1.ItemName = objAppointmentProductOptionsItemModel.AddonName;
                                                    cartModel1.ItemType = "product";
                                                    cartModel1.ItemId = int.Parse(objAppointmentProductOptionsItemModel.AddonId);
                                                    // The same price rule as above: option price plus
                                                    // surcharge, so 8 plus 0 gives 8.
                                                    cartModel1.Price = objAppointmentProductOptionsItemModel.AddonPrice + objAppointmentProductOptionsItemModel.Surcharge;
                                                    cartModel1.DeliveryPrice = 0;
                                                    cartModel1.Quantity = int.Parse(objAppointmentProductOptionsItemModel.Quantity);
                                                    cartModel1.IsProduct = true;
                                                    cartModel1.IsClass = false;
                                                    cartModel1.IsService = false;
                                                    cartModel1.IsAddOn = true;
                                                    cartModel1.InventoryId = int.Parse(objAppointmentProductOptionsItemModel.InventoryId);
                                                    cartModel1.ImageName = objAppointmentProductOptionsItemModel.Image;
                                                    cartModel1.IsShippingProductsAvaialble = "0";
                                                    cartModel1.ParentCartId = parentCartId;
                                                    if (objAppointmentProductOptionsItemModel.ShippingOption == (int)ShippingTypeEnum.HOME_DELIVERY || objAppointmentProductOptionsItemModel.ShippingOption == (int)ShippingTypeEnum.SHIP_TO_ADDRESS || objAppointmentProductOptionsItemModel.ShippingOption == (int)ShippingTypeEnum.POINT_OF_PICKUP)
                                                    {
                                                        cartModel1.IsShippingProductsAvaialble = "1";
                                                    }
                                                    if (AppointmentReviewPage.objAppointmentReviewPage != null)
                                                    {
                                                        // The default-shipping address is looked up again
                                                        // for every product line.
                                                        cartModel1.AddressDetailsModel = AppointmentReviewPage.objAppointmentReviewPage._addressDetailsModelList.Where(x => x.DefaultShipping == true).FirstOrDefault();
                                                    }
                                                    var result1 = await _cartBusiness.SavetoCart(Xamarin.Forms.Application.Current.Properties["CustomerName"].ToString(), Xamarin.Forms.Application.Current.Properties["apiKey"].ToString(), cartModel1);
                                                    responseMsg = result1.message;
                                                    if (result1.message.Trim().ToUpper() == "CART ADDED")
                                                    {
                                                        isSuccess = true;
                                                    }
                                                    else
                                                    {
                                                        isSuccess = false;
                                                        break;
                                                    }
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                System.Diagnostics.Debug.WriteLine(ex.Message);
                                            }
                                        }

                                    }
                                }
                                else
                                {
                                    // A rejected booking line stops the slot loop. Earlier slots
                                    // and their add-ons are not withdrawn.
                                    break;
                                }
                            }

                        }
                        else
                        {
                            // Older process: slots come from the slot list page's distinct list,
                            // with the same per-slot add-on and product steps as above.
                            for (int i = 0; i <= AppointmentSlotListNewPage.objAppointmentSlotListNewPage.distinct.Count - 1; i++)
                            {
                                var resultFromDistinct = AppointmentSlotListNewPage.objAppointmentSlotListNewPage.distinct[i].ToString().Split("$").ToList();
                                DateTime dt = Convert.ToDateTime(resultFromDistinct[0]);
                                cartModel.Slot = dt.ToString("MMM dd yyyy hh:mm tt");
                                SlotNameInput = Convert.ToDateTime(resultFromDistinct[1]);
                                cartModel.APISlotName = SlotNameInput.ToString("MMM dd yyyy hh:mm tt");
                                // The time zone comes from the slot list page, not the provider
                                // slots page.
                                cartModel.TimeZoneName = AppointmentSlotListNewPage.objAppointmentSlotListNewPage.timeZoneName;
                                if (_myAdditionalPeopleList != null && _myAdditionalPeopleList.Count > 0)
                                {
                                    cartModel.AdditionalAppointments = _myAdditionalPeopleList;
                                }
                                var result = await _cartBusiness.SavetoCart(Xamarin.Forms.Application.Current.Properties["CustomerName"].ToString(), Xamarin.Forms.Application.Current.Properties["apiKey"].ToString(), cartModel);
                                responseMsg = result.message;
                                if (result.message.Trim().ToUpper() == "CART ADDED")
                                {
                                    // As in the new process, each accepted slot becomes the parent
                                    // of the add-ons sent right after it.
                                    parentCartId = result.cartId;
                                    isSuccess = true;
                                    if (isSuccess && AppointmentAddOnListPage.objAppointmentAddOnListPage != null)
                                    {
                                        if (AppointmentAddOnListPage.objAppointmentAddOnListPage.selectedAppointmentsAddOnsModelList != null
                                            && AppointmentAddOnListPage.objAppointmentAddOnListPage.selectedAppointmentsAddOnsModelList.Count > 0)
                                        {
                                            try
                                            {
                                                var cartModel1 = new CartModel();
                                                foreach (AppointmentAddOnItemModel objAppointmentAddOnItemModel in AppointmentAddOnListPage.objAppointmentAddOnListPage.selectedAppointmentsAddOnsModelList)
                                                {
                                                    var additionalService = AppointmentListPage.objAppointmentListPage._allGroups.Where(c => c.GroupId == int.Parse(objAppointmentAddOnItemModel.AddonItemId)).FirstOrDefault();
                                                    cartModel1.CustomerId = int.Parse(Xamarin.Forms.Application.Current.Properties["customerId"].ToString());
                                                    cartModel1.ProviderId = int.Parse(Xamarin.Forms.Application.Current.Properties["ProviderId"].ToString());
                                                    cartModel1.ItemName = objAppointmentAddOnItemModel.AddonName;
                                                    cartModel1.ItemType = "appointments";
                                                    cartModel1.ItemId = int.Parse(objAppointmentAddOnItemModel.AddonItemId);
                                                    cartModel1.addonId = int.Parse(objAppointmentAddOnItemModel.Id);
                                                    cartModel1.Slot = SlotNameInput.ToString("MMM dd yyyy hh:mm tt");
                                                    cartModel1.IsProduct = false;
                                                    cartModel1.IsClass = false;
                                                    cartModel1.IsService = true;
                                                    cartModel1.IsAddOn = true;
                                                    cartModel1.InventoryId = int.Parse(objAppointmentAddOnItemModel.Id);
                                                    cartModel1.LocationId = int.Parse(AppointmentListItemPage.objAppointmentListItemPage.locationId);
                                                    cartModel1.LocationName = AppointmentListItemPage.objAppointmentListItemPage.locationName.ToString();
                                                    // Here the add-on's resource is looked up again from
                                                    // the slot list page, falling back to the provider
                                                    // list page when its resourceId prints as empty.
                                                    // This is the same rule used for the booking line
                                                    // above.
                                                    cartModel1.ResourceId = string.IsNullOrEmpty(AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceId.ToString()) ? AppointmentProviderListPage.objAppointmentProviderListPage.providerId : AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceId.ToString();
                                                    cartModel1.ResourceName = string.IsNullOrEmpty(AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceName?.ToString()) ? AppointmentProviderListPage.objAppointmentProviderListPage.providerName.ToString() : AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceName.ToString();
                                                    if (additionalService != null)
                                                    {
                                                        cartModel1.ImageName = additionalService.Image;
                                                    }
                                                    else
                                                    {
                                                        cartModel1.ImageName = objAppointmentAddOnItemModel.Image;
                                                    }
                                                    cartModel1.Price = objAppointmentAddOnItemModel.AddonPrice;
                                                    cartModel1.Quantity = 1;
                                                    cartModel1.ParentCartId = parentCartId;
                                                    var result1 = await _cartBusiness.SavetoCart(Xamarin.Forms.Application.Current.Properties["CustomerName"].ToString(), Xamarin.Forms.Application.Current.Properties["apiKey"].ToString(), cartModel1);
                                                    responseMsg = result1.message;
                                                    if (result1.message.Trim().ToUpper() == "CART ADDED")
                                                    {
                                                        isSuccess = true;
                                                    }
                                                    else
                                                    {
                                                        isSuccess = false;
                                                        break;
                                                    }
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                System.Diagnostics.Debug.WriteLine(ex.Message);
                                            }
                                        }

                                        // Products follow the same rules as in the other paths:
                                        // price plus surcharge, parsed quantity, and a shipping
                                        // flag set from the option.
                                        if (isSuccess && AppointmentAddOnListPage.objAppointmentAddOnListPage.listProductOptionAddon != null
                                            && AppointmentAddOnListPage.objAppointmentAddOnListPage.listProductOptionAddon.Count > 0)
                                        {
                                            try
                                            {
                                                var cartModel1 = new CartModel();
                                                foreach (AppointmentProductOptionsItemModel objAppointmentProductOptionsItemModel in AppointmentAddOnListPage.objAppointmentAddOnListPage.listProductOptionAddon)
                                                {
                                                    cartModel1.Id = 0;
                                                    cartModel1.CustomerId = int.Parse(Xamarin.Forms.Application.Current.Properties["customerId"].ToString());
                                                    cartModel1.ProviderId = int.Parse(Xamarin.Forms.Application.Current.Properties["ProviderId"].ToString());
                                                    cartModel1.ItemName = objAppointmentProductOptionsItemModel.AddonName;
                                                    cartModel1.ItemType = "product";
                                                    cartModel1.ItemId = int.Parse(objAppointmentProductOptionsItemModel.AddonId);
                                                    cartModel1.Price = objAppointmentProductOptionsItemModel.AddonPrice + objAppointmentProductOptionsItemModel.Surcharge;
                                                    cartModel1.DeliveryPrice = 0;
                                                    cartModel1.Quantity = int.Parse(objAppointmentProductOptionsItemModel.Quantity);
                                                    cartModel1.IsProduct = true;
                                                    cartModel1.IsClass = false;
                                                    cartModel1.IsService = false;
                                                    cartModel1.IsAddOn = true;
                                                    cartModel1.InventoryId = int.Parse(objAppointmentProductOptionsItemModel.InventoryId);
                                                    cartModel1.ImageName = objAppointmentProductOptionsItemModel.Image;
                                                    cartModel1.IsShippingProductsAvaialble = "0";
                                                    cartModel1.ParentCartId = parentCartId;
                                                    if (objAppointmentProductOptionsItemModel.ShippingOption == (int)ShippingTypeEnum.HOME_DELIVERY || objAppointmentProductOptionsItemModel.ShippingOption == (int)ShippingTypeEnum.SHIP_TO_ADDRESS || objAppointmentProductOptionsItemModel.ShippingOption == (int)ShippingTypeEnum.POINT_OF_PICKUP)
                                                    {
                                                        cartModel1.IsShippingProductsAvaialble = "1";
                                                    }
                                                    if (AppointmentReviewPage.objAppointmentReviewPage != null)
                                                    {
                                                        cartModel1.AddressDetailsModel = AppointmentReviewPage.objAppointmentReviewPage._addressDetailsModelList.Where(x => x.DefaultShipping == true).FirstOrDefault();
                                                    }
                                                    var result1 = await _cartBusiness.SavetoCart(Xamarin.Forms.Application.Current.Properties["CustomerName"].ToString(), Xamarin.Forms.Application.Current.Properties["apiKey"].ToString(), cartModel1);
                                                    responseMsg = result1.message;
                                                    if (result1.message.Trim().ToUpper() == "CART ADDED")
                                                    {
                                                        isSuccess = true;
                                                    }
                                                    else
                                                    {
                                                        isSuccess = false;
                                                        break;
                                                    }
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                System.Diagnostics.Debug.WriteLine(ex.Message);
                                            }
                                        }

                                    }
                                }
                                else
                                {
                                    break;
                                }
                            }

                        }

                    }

                    // The outcome depends on isSuccess as it stands when the loops end.
                    // responseMsg holds the message of the last call made, whatever kind of line
                    // that call sent.
                    if (isSuccess)
                    {
                        ShowCheckOutPopup();
                        Xamarin.Forms.Application.Current.Properties["IsCountDownTimerStart"] = "True";
                    }
                    else
                    {
                        // Warnings follow the same rules as in saveCartDetails, but the message
                        // may come from an add-on or product line rather than the booking line.
                        if (responseMsg.ToUpper().Contains("DUPLICATE"))
                        {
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
                // Catches what the inner add-on and product catches did not, such as failures in
                // the booking lines or missing page instances.
                System.Diagnostics.Debug.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Shows the post-save popup and routes its answer to CallbackMethod. It is async void, so
        /// the save methods go on to set the countdown flag without waiting for the popup.
        /// </summary>
        private async void ShowCheckOutPopup()
        {
            // Falls back to "Appointment" when Properties has no AppointmentName key.
            string title = "Appointment";
            if (Xamarin.Forms.Application.Current.Properties.ContainsKey("AppointmentName"))
            {
                title = Xamarin.Forms.Application.Current.Properties["AppointmentName"].ToString();
            }
            // The list page's service name is passed as the popup's second argument.
            CheckoutsuccessPopup checkoutsuccessPopup = new CheckoutsuccessPopup(title,AppointmentListPage.objAppointmentListPage.serviceName);
            // The handler is attached before the push, so the popup's callback reaches
            // CallbackMethod with the popup as sender.
            checkoutsuccessPopup.CallbackEvent += (sender, isPopupdone) => CallbackMethod(sender, isPopupdone);
            // Pushed through the Rg.Plugins.Popup navigation stack, which is separate from this
            // page's Navigation.
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(checkoutsuccessPopup);
        }

        /// <summary>
        /// Picks the next page from the popup's result. Done with continue shopping opens a list
        /// page, while done without it, or not done, opens the cart page.
        /// </summary>
        private async void CallbackMethod(object sender, bool isPopupdone)
        {
            if (isPopupdone)
            {
                // The sender must be the CheckoutsuccessPopup wired up in ShowCheckOutPopup, since
                // it is cast to read _isContinueShopping.
                if (((BaseXamarinApp.Views.PopUp.CheckoutsuccessPopup)sender)._isContinueShopping)
                {
                    // The text "2669" in _providerId selects the appointment list page; any other
                    // provider id opens the feature list.
                    if (_providerId == "2669")
                    {
                        await Navigation.PushAsync(new AppointmentListPage(App.Resolve<IAppointmentBusiness>(), App.Resolve<ICartBusiness>()));
                    }
                    else
                    {
                        await Navigation.PushAsync(new FeatureListPage(App.Resolve<IFeatureListBusiness>(), App.Resolve<ICartBusiness>(), false));
                    }
                }
                else
                {
                    // Both outcomes that do not continue shopping push a new cart page.
                    await Navigation.PushAsync(new CartPage(App.Resolve<ICartBusiness>()));
                }
            }
            else
            {
                await Navigation.PushAsync(new CartPage(App.Resolve<ICartBusiness>()));
            }
        }

        /// <summary>
        /// Marks the next pending item as submitted without anything being sent from the web view,
        /// then continues exactly as the web view callback does. Forms are skipped before
        /// agreements, and one click skips one item.
        /// </summary>
        private async void skip_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Keeps a form skip from also skipping an agreement in the same click.
                bool isFormSkipped = false;
                if (_appointmentFormsAgreementsModel.FormsList != null)
                {
                    if (_appointmentFormsAgreementsModel.FormsList.Where(c => c.IsSubmitted == false).Any())
                    {
                        // The title change shows only while this page stays on screen, because the
                        // next item gets a new page.
                        title.Text = title.Text + "form";
                        _formsModel = _appointmentFormsAgreementsModel.FormsList.Where(c => c.IsSubmitted == false).FirstOrDefault();
                        _uri = new Uri(_appointmentFormsAgreementsModel.FormsList.Where(c => c.IsSubmitted == false).FirstOrDefault().WebVwURLSource);
                        // This flag and the Id-based pass below both set IsSubmitted, so the
                        // pending check that follows no longer counts this item.
                        _formsModel.IsSubmitted = true;
                        isFormSkipped = true;
                    }
                }

                // Agreements are looked at only when no form was skipped. If neither list has a
                // pending item, _formsModel keeps the item set by the constructor.
                if (!isFormSkipped && _appointmentFormsAgreementsModel.AgreementsList != null)
                {
                    if (_appointmentFormsAgreementsModel.AgreementsList.Where(c => c.IsSubmitted == false).Any())
                    {
                        title.Text = title.Text + "agreement";
                        _formsModel = _appointmentFormsAgreementsModel.AgreementsList.Where(c => c.IsSubmitted == false).FirstOrDefault();
                        _uri = new Uri(_appointmentFormsAgreementsModel.AgreementsList.Where(c => c.IsSubmitted == false).FirstOrDefault().WebVwURLSource);
                        _formsModel.IsSubmitted = true;
                    }
                }

                // The same Id-based update as in the web view callback, with ToList making the
                // deferred Select run.
                if (_formsModel.Type == "form")
                {
                    _appointmentFormsAgreementsModel.FormsList.Where(c => c.Id == _formsModel.Id).Select(s => s.IsSubmitted = true).ToList();
                }
                if (_formsModel.Type == "agreement")
                {
                    _appointmentFormsAgreementsModel.AgreementsList.Where(c => c.Id == _formsModel.Id).Select(s => s.IsSubmitted = true).ToList();

                }
                // If an item is still pending, a new page is chained for it. Otherwise the flow
                // goes to payment options or to a save, as after a completed form.
                if ((_appointmentFormsAgreementsModel.FormsList != null && _appointmentFormsAgreementsModel.FormsList.Where(c => c.IsSubmitted == false).Any()) || (_appointmentFormsAgreementsModel.AgreementsList != null && _appointmentFormsAgreementsModel.AgreementsList.Where(c => c.IsSubmitted == false).Any()))
                {
                    await Navigation.PushAsync(new AppointmentItemShowFormPage(App.Resolve<ICartBusiness>(), _appointmentFormsAgreementsModel, _myAdditionalPeopleList, _selectedAppoinmentItemModel, _appointmentsPurchase.ToString(), _maxallowSelected.ToString()));
                }
                else
                {
                    if (AppointmentListPage.objAppointmentListPage.fullPaymentChk > 0 && AppointmentListPage.objAppointmentListPage.initialDepositChk > 0)
                    {
                        await Navigation.PushAsync(new AppointmentPaymentOptionsPage(App.Resolve<IAppointmentBusiness>(), App.Resolve<ICartBusiness>(), _selectedAppoinmentItemModel, _appointmentsPurchase.ToString(),_myAdditionalPeopleList));
                    }
                    else
                    {
                        // The same save choice as in the constructor and in the web view callback.
                        if (AppointmentAddOnListPage.objAppointmentAddOnListPage != null)
                        {
                            if (AppointmentAddOnListPage.objAppointmentAddOnListPage != null
                                && AppointmentAddOnListPage.objAppointmentAddOnListPage.isSlected == false)
                            {
                                saveCartDetails();
                            }
                            else
                            {
                                saveCartDetailsPackage();
                            }
                        }
                        else
                        {
                            saveCartDetails();
                        }
                    }
                }



            }
            catch(Exception ex)
            {
                // Any exception, such as a malformed URL in new Uri, is written to debug output,
                // and the page stays where it is.
                System.Diagnostics.Debug.WriteLine(ex.Message);
            }
        }

    }

}
