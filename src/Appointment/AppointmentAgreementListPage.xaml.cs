/*
 * Shows a web form in a WebView and, when Next is tapped, adds the chosen appointment to the cart
 * through ICartBusiness. Every cart field comes from static instances of the earlier booking pages
 * (service list, location, provider, person, slot and add-on pages) and from the package popup, so
 * those pages must have been visited first. Next either opens the package popup, goes to the
 * payment options page, or saves directly; the popup's callback repeats the same choice once the
 * user picks whether to redeem. saveCartDetails writes one cart row per selected slot, while
 * saveCartDetailsPackage also writes add-on rows linked to each slot's row by its parent cart id.
 * A success popup then sends the user to the feature list or to the cart, and known failure
 * messages become alerts.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using BaseXamarinApp.Views.PopUp;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace BaseXamarinApp.Views.Appointment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppointmentAgreementListPage : ContentPage
    {
        /// <summary>
        /// Cart service used for every SavetoCart call on this page.
        /// </summary>
        private readonly ICartBusiness _cartBusiness;
        private List<CartModel> _cartModelList;
        public AppointmentAgreementListPage(ICartBusiness cartBusiness)
        {
            _cartBusiness = cartBusiness;
            InitializeComponent();
            // When the service list page's static instance is null, no source is set and the
            // WebView stays empty.
            if (AppointmentListPage.objAppointmentListPage != null)
            {
                this.wvUrl.Source = AppointmentListPage.objAppointmentListPage.srviceForms.ToString();
            }
        }
        #region Methods
        /// <summary>
        /// OnAppearing event for progress bar and web view registeration.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // Animates the bar to 90% over 900 ms. The action below is registered only after this
            // await finishes, so data sent by the page during the animation has no handler yet.
            await this.progress.ProgressTo(0.9, 900, Easing.SpringIn);
            this.wvUrl.RegisterAction(async data =>
            {
                // Shows whatever text the web page sends, prefixed with "Hello"; the alert is not
                // awaited.
                DisplayAlert("Alert", "Hello " + data, "OK");

            });
        }

        /// <summary>
        /// OnNavigating event for show progress bar status.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnNavigating(object sender, WebNavigatingEventArgs e)
        {
            // Only visibility changes here; the bar's value stays wherever OnAppearing left it,
            // normally 0.9.
            this.progress.IsVisible = true;
        }

        /// <summary>
        /// OnNavigated event for hide progress bar status.
        /// </summary>        
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnNavigated(object sender, WebNavigatedEventArgs e)
        {
            this.progress.IsVisible = false;
        }
        /// <summary>
        /// Opens the package popup for the given packages. The lambda passes the list along, so it
        /// resolves to the list overload of CallbackMethod, not the sender overload used by the
        /// checkout popup.
        /// </summary>
        private async void ShowAccessPopup(List<AppointmentPackagesItemModel> appointmentPackagesItemModel)
        {
            try
            {
                var popup = new PackagesListPopupView(appointmentPackagesItemModel);
                popup.CallbackEvent += (sender, isPopupdone) =>
                {
                    CallbackMethod(appointmentPackagesItemModel, isPopupdone);
                };
                await PopupNavigation.Instance.PushAsync(popup);
            }
            catch (Exception ex)
            {
                // Any failure while building or pushing the popup ends the method here; the
                // message is kept only in a local and the user sees nothing.
                string ss = ex.Message;
            }

        }
        /// <summary>
        /// Continues the Next flow after the package popup closes. Nothing happens if the popup
        /// reports it was not completed.
        /// </summary>
        private async void CallbackMethod(List<AppointmentPackagesItemModel> appointmentPackagesItemModel, bool isPopupdone)
        {
            try
            {
                if (isPopupdone == true)
                {
                    // Reads the choice from the popup's static instance. Any value other than
                    // "DontReedem" skips the payment check and saves at once; the save methods
                    // copy the package ids only when the value is "Reedem".
                    if (PackagesListPopupView.objPackagesListPopupView.dontReedem == "DontReedem")
                    {
                        // Both checks must be positive to go to the payment options page; for
                        // example 1 and 1 goes there, while 1 and 0 saves straight to the cart.
                        if (AppointmentListPage.objAppointmentListPage.fullPaymentChk > 0 && AppointmentListPage.objAppointmentListPage.initialDepositChk > 0)
                        {
                            await Navigation.PushAsync(new AppointmentPaymentOptionsPage(App.Resolve<IAppointmentBusiness>(), App.Resolve<ICartBusiness>()));
                        }
                        else
                        {
                            // A null add-on page fails this test and leads to
                            // saveCartDetailsPackage, unlike Next_Clicked, where a null add-on
                            // page leads to saveCartDetails.
                            if (AppointmentAddOnListPage.objAppointmentAddOnListPage != null && AppointmentAddOnListPage.objAppointmentAddOnListPage.isSlected == false)
                            {
                                saveCartDetails();
                            }
                            else
                            {
                                saveCartDetailsPackage();
                            }
                        }
                    }
                    else
                    {
                        if (AppointmentAddOnListPage.objAppointmentAddOnListPage != null && AppointmentAddOnListPage.objAppointmentAddOnListPage.isSlected == false)
                        {
                            saveCartDetails();
                        }
                        else
                        {
                            saveCartDetailsPackage();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string ss = ex.Message;
            }
        }
        #endregion
        #region Functions        
        /// <summary>
        /// Next button clikic
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void Next_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (AppointmentPersonListPage.objAppointmentPersonListPage != null && AppointmentPersonListPage.objAppointmentPersonListPage._appointmentPackagesItemModelList.Count > 0)
                {
                    ShowAccessPopup(AppointmentPersonListPage.objAppointmentPersonListPage._appointmentPackagesItemModelList);
                }
                else
                {
                    // Clears the popup's static instance so the save methods cannot copy package
                    // ids left from an earlier popup.
                    PackagesListPopupView.objPackagesListPopupView = null;
                    // Same rule as in CallbackMethod: both checks above zero send the user to the
                    // payment options page, and then nothing is saved here.
                    if (AppointmentListPage.objAppointmentListPage.fullPaymentChk > 0 && AppointmentListPage.objAppointmentListPage.initialDepositChk > 0)
                    {
                        await Navigation.PushAsync(new AppointmentPaymentOptionsPage(App.Resolve<IAppointmentBusiness>(), App.Resolve<ICartBusiness>()));
                    }
                    else
                    {
                        // With no add-on page, or with add-ons not selected, only the appointment
                        // rows are saved; a selected add-on page uses the package save, which also
                        // writes add-on rows.
                        if (AppointmentAddOnListPage.objAppointmentAddOnListPage != null)
                        {
                            if (AppointmentAddOnListPage.objAppointmentAddOnListPage.isSlected == false)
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
            catch (Exception ex)
            {
                string ss = ex.Message;
            }
        }
        /// <summary>
        /// Save to Cart
        /// </summary>
        private async void saveCartDetails()
        {
            try
            {
                // Stays false if the slot list is empty; responseMsg is then empty too, so neither
                // the success popup nor any alert appears.
                bool isSuccess = false;
                string responseMsg = string.Empty;
                CartModel obj = new CartModel();
                // The service id must be non-null and convert to a positive integer. Otherwise
                // nothing is saved and no message is shown, and a non-numeric id throws into the
                // catch below.
                if (AppointmentListPage.objAppointmentListPage.serviceId != null && Convert.ToInt32(AppointmentListPage.objAppointmentListPage.serviceId) > 0)
                {
                    obj.Id = 0;
                    // The Application.Current.Properties indexer throws when a key is missing, so
                    // "customerId", "ProviderId", "CustomerName" and "apiKey" must be stored
                    // before this runs.
                    obj.CustomerId = int.Parse(Application.Current.Properties["customerId"].ToString());
                    obj.ItemName = AppointmentListPage.objAppointmentListPage.serviceName.ToString();
                    obj.ItemType = "appointments";
                    obj.ItemId = int.Parse(AppointmentListPage.objAppointmentListPage.serviceId.ToString());
                    // The service cost counts only when displayPrice is positive; with
                    // displayPrice 0 the row is priced at 0 whatever serviceCost holds.
                    if (AppointmentListPage.objAppointmentListPage != null && AppointmentListPage.objAppointmentListPage.displayPrice > 0)
                    {
                        obj.Price = double.Parse(AppointmentListPage.objAppointmentListPage.serviceCost.ToString());
                    }
                    else
                    {
                        obj.Price = 0;
                    }
                    obj.LocationId = int.Parse(AppointmentListItemPage.objAppointmentListItemPage.locationId.ToString());
                    obj.LocationName = AppointmentListItemPage.objAppointmentListItemPage.locationName.ToString();
                    obj.ProviderId = int.Parse(Application.Current.Properties["ProviderId"].ToString());
                    obj.ResourceId = AppointmentProviderListPage.objAppointmentProviderListPage.providerId;
                    obj.ResourceName = AppointmentProviderListPage.objAppointmentProviderListPage.providerName.ToString();

                    obj.IsService = true;
                    // Sent as the strings "1" or "0" rather than as a bool.
                    obj.IsGroupOnService = AppointmentListItemPage.objAppointmentListItemPage._isGroupOn == true ? "1" : "0";
                    obj.Quantity = 1;
                    obj.ImageName = AppointmentListPage.objAppointmentListPage.imageUrl;
                    obj.MemberId = int.Parse(AppointmentPersonListPage.objAppointmentPersonListPage.memberId.ToString());
                    // Package ids are copied only when the popup exists and the user chose
                    // "Reedem"; otherwise they keep their CartModel defaults.
                    if (PackagesListPopupView.objPackagesListPopupView != null && PackagesListPopupView.objPackagesListPopupView.dontReedem == "Reedem")
                    {
                        obj.PackageEnrollmentId = PackagesListPopupView.objPackagesListPopupView.packageEnrollmentId;
                        obj.PackageItemId = PackagesListPopupView.objPackagesListPopupView.packageItemId;
                    }
                    for (int i = 0; i < AppointmentSlotListNewPage.objAppointmentSlotListNewPage.distinct.Count; i++)
                    {
                        // Each entry holds two date-time texts joined by "$": part 0 becomes Slot
                        // and part 1 becomes APISlotName. An entry without a "$" has only one
                        // part, and reading part 1 throws into the catch.
                        var slotParts = AppointmentSlotListNewPage.objAppointmentSlotListNewPage.distinct[i].ToString().Split("$").ToList();

                        var date = Convert.ToDateTime(slotParts[0]);
                        // The format gives a short month name, day, year and a 12-hour time with
                        // an AM/PM mark.
                        obj.Slot = date.ToString("MMM dd yyyy hh:mm tt");

                        var apiSlot = Convert.ToDateTime(slotParts[1]);
                        obj.APISlotName = apiSlot.ToString("MMM dd yyyy hh:mm tt");


                        SaveCartResponseModel objSaveToCart = await _cartBusiness.SavetoCart(Application.Current.Properties["CustomerName"].ToString(), Application.Current.Properties["apiKey"].ToString(), obj);
                        responseMsg = objSaveToCart.message;
                        // Trim and ToUpper make the check ignore case and surrounding spaces, so "
                        // Cart Added " also counts as success.
                        if (objSaveToCart.message.Trim().ToUpper() == "CART ADDED")
                        {
                            // Never reset to false: if an earlier slot was added and a later one
                            // fails, the loop stops and the success popup still shows.
                            isSuccess = true;
                        }
                        else
                        {
                            break;
                        }
                    }
                    if (isSuccess)
                    {
                        // ShowCheckOutPopup is async void and returns at its first await, so the
                        // timer flag below is set while the popup is still opening.
                        ShowCheckOutPopup();
                        Application.Current.Properties["IsCountDownTimerStart"] = "True";
                    }
                    else
                    {
                        // The checks run in this order, so a message containing both "DUPLICATE"
                        // and "PAYMENT" shows the duplicate alert. Any other failure message shows
                        // nothing.
                        if (responseMsg.ToUpper().Contains("DUPLICATE"))
                        {
                            AlertPopup ap = new AlertPopup("A", "Same record already there in cart for same service.", false, 140, 100);
                            ap.Show();
                        }
                        else if (responseMsg.ToUpper().Contains("PAYMENT"))
                        {
                            AlertPopup ap = new AlertPopup("A", "You cannot have two different payment types (Full, Installment or Recurring) in the same cart for checkout.", false, 140, 100);
                            ap.Show();
                        }
                        else if (responseMsg.ToUpper().Contains("GROUPON SERVICE ITEM CANNOT BE ADDED TO CART"))
                        {
                            AlertPopup ap = new AlertPopup("A", "Groupon Service item can't be added to cart.", false, 140, 100);
                            ap.Show();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string s = ex.Message;
            }

        }
        /// <summary>
        /// Save to Cart Package
        /// </summary>
        private async void saveCartDetailsPackage()
        {
            try
            {
                // Stays "0" until a slot row is added, and then holds the id the server returned
                // for the latest slot row.
                string Parentcartid = "0";
                bool isSuccess = false;
                string responseMsg = string.Empty;
                CartModel obj = new CartModel();
                if (AppointmentListPage.objAppointmentListPage.serviceId != null && Convert.ToInt32(AppointmentListPage.objAppointmentListPage.serviceId) > 0)
                {
                    obj.Id = 0;
                    obj.CustomerId = int.Parse(Application.Current.Properties["customerId"].ToString());
                    obj.ItemName = AppointmentListPage.objAppointmentListPage.serviceName.ToString();
                    obj.ItemType = "appointments";
                    obj.ItemId = int.Parse(AppointmentListPage.objAppointmentListPage.serviceId.ToString());
                    if (AppointmentListPage.objAppointmentListPage != null && AppointmentListPage.objAppointmentListPage.displayPrice > 0)
                    {
                        obj.Price = double.Parse(AppointmentListPage.objAppointmentListPage.serviceCost.ToString());
                    }
                    else
                    {
                        obj.Price = 0;
                    }
                    obj.LocationId = int.Parse(AppointmentListItemPage.objAppointmentListItemPage.locationId.ToString());
                    obj.LocationName = AppointmentListItemPage.objAppointmentListItemPage.locationName.ToString();
                    obj.ProviderId = int.Parse(Application.Current.Properties["ProviderId"].ToString());
                    obj.ResourceId = AppointmentProviderListPage.objAppointmentProviderListPage.providerId;
                    obj.ResourceName = AppointmentProviderListPage.objAppointmentProviderListPage.providerName.ToString();
                    obj.IsService = true;
                    obj.IsGroupOnService = AppointmentListItemPage.objAppointmentListItemPage._isGroupOn == true ? "1" : "0";
                    obj.Quantity = 1;
                    obj.ImageName = AppointmentListPage.objAppointmentListPage.imageUrl;
                    obj.MemberId = int.Parse(AppointmentPersonListPage.objAppointmentPersonListPage.memberId.ToString());
                    if (PackagesListPopupView.objPackagesListPopupView != null && PackagesListPopupView.objPackagesListPopupView.dontReedem == "Reedem")
                    {
                        obj.PackageEnrollmentId = PackagesListPopupView.objPackagesListPopupView.packageEnrollmentId;
                        obj.PackageItemId = PackagesListPopupView.objPackagesListPopupView.packageItemId;
                    }
                    for (int i = 0; i < AppointmentSlotListNewPage.objAppointmentSlotListNewPage.distinct.Count; i++)
                    {
                        var slotParts = AppointmentSlotListNewPage.objAppointmentSlotListNewPage.distinct[i].ToString().Split("$").ToList();

                        var date = Convert.ToDateTime(slotParts[0]);
                        obj.Slot = date.ToString("MMM dd yyyy hh:mm tt");
                        var SlotNameInput = Convert.ToDateTime(slotParts[1]);
                        obj.APISlotName = SlotNameInput.ToString("MMM dd yyyy hh:mm tt");

                        SaveCartResponseModel objSaveToCart = await _cartBusiness.SavetoCart(Application.Current.Properties["CustomerName"].ToString(), Application.Current.Properties["apiKey"].ToString(), obj);
                        responseMsg = objSaveToCart.message;
                        if (objSaveToCart.message.Trim().ToUpper() == "CART ADDED")
                        {
                            // The returned cart id becomes the parent of this slot's add-on rows
                            // below.
                            Parentcartid = objSaveToCart.cartId;
                        }
                        else
                        {
                            break;
                        }
                        // Reached only when the slot row was added, and needed so the add-on
                        // blocks below run.
                        isSuccess = true;
                        if (isSuccess && AppointmentAddOnListPage.objAppointmentAddOnListPage != null)
                        {
                            if (AppointmentAddOnListPage.objAppointmentAddOnListPage.selectedAppointmentsAddOnsModelList != null && AppointmentAddOnListPage.objAppointmentAddOnListPage.selectedAppointmentsAddOnsModelList.Count > 0)
                            {
                                try
                                {

                                    // One CartModel is reused for every service add-on. Each pass
                                    // overwrites its fields, and Id and PackageEnrollmentId are
                                    // never set, so they keep their defaults.
                                    CartModel objCartModel = new CartModel();
                                    foreach (var item in AppointmentAddOnListPage.objAppointmentAddOnListPage.selectedAppointmentsAddOnsModelList)
                                    {
                                        // Looks up the service group whose GroupId equals the
                                        // add-on's item id so that group's image can be used; when
                                        // none matches, FirstOrDefault gives null and the add-on's
                                        // own image is used. A non-numeric AddonItemId throws into
                                        // the inner catch.
                                        var appointmentGroupModel = AppointmentListPage.objAppointmentListPage._allGroups.Where(c => c.GroupId == int.Parse(item.AddonItemId)).FirstOrDefault();

                                        objCartModel.CustomerId = int.Parse(Application.Current.Properties["customerId"].ToString());
                                        objCartModel.ProviderId = int.Parse(Application.Current.Properties["ProviderId"].ToString());
                                        objCartModel.ItemName = item.AddonName;
                                        objCartModel.ItemType = "appointments";
                                        objCartModel.ItemId = int.Parse(item.AddonItemId);
                                        objCartModel.addonId = int.Parse(item.Id);
                                        objCartModel.Price = item.AddonPrice;
                                        objCartModel.Quantity = 1;
                                        // Add-on rows take their slot text from part 1 of the
                                        // entry, the same value the parent row got as APISlotName,
                                        // not from part 0.
                                        objCartModel.Slot = SlotNameInput.ToString("MMM dd yyyy hh:mm tt");
                                        objCartModel.IsProduct = false; objCartModel.IsClass = false;
                                        objCartModel.IsService = true;
                                        objCartModel.IsAddOn = true;
                                        objCartModel.InventoryId = int.Parse(item.Id);
                                        objCartModel.LocationId = int.Parse(AppointmentListItemPage.objAppointmentListItemPage.locationId.ToString());
                                        objCartModel.LocationName = AppointmentListItemPage.objAppointmentListItemPage.locationName.ToString();
                                        objCartModel.ResourceId = AppointmentProviderListPage.objAppointmentProviderListPage.providerId;
                                        objCartModel.ResourceName = AppointmentProviderListPage.objAppointmentProviderListPage.providerName.ToString();

                                        if (appointmentGroupModel != null)
                                        {
                                            objCartModel.ImageName = appointmentGroupModel.Image;
                                        }
                                        else
                                        {
                                            objCartModel.ImageName = item.Image;
                                        }

                                        objCartModel.ParentCartId = Parentcartid;
                                        SaveCartResponseModel objSaveToCart1 = await _cartBusiness.SavetoCart(Application.Current.Properties["CustomerName"].ToString(), Application.Current.Properties["apiKey"].ToString(), objCartModel);
                                        responseMsg = objSaveToCart1.message;
                                        if (objSaveToCart1.message.Trim().ToUpper() == "CART ADDED")
                                        {
                                            isSuccess = true;
                                        }
                                        else
                                        {
                                            // This break leaves only the add-on loop, with the
                                            // result marked failed. The slot loop goes on.
                                            isSuccess = false;
                                            break;
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // An exception here ends the service add-on loop, and
                                    // isSuccess keeps its value from the last completed save.
                                    string s = ex.Message;
                                }
                            }
                            // Product add-ons are saved only when the service add-ons all
                            // succeeded, or when there were none.
                            if (isSuccess && AppointmentAddOnListPage.objAppointmentAddOnListPage.listProductOptionAddon != null && AppointmentAddOnListPage.objAppointmentAddOnListPage.listProductOptionAddon.Count > 0)
                            {
                                try
                                {
                                    CartModel objCartModel = new CartModel();
                                    foreach (var item in AppointmentAddOnListPage.objAppointmentAddOnListPage.listProductOptionAddon)
                                    {
                                        objCartModel.Id = 0;
                                        objCartModel.CustomerId = int.Parse(Application.Current.Properties["customerId"].ToString());
                                        objCartModel.ProviderId = int.Parse(Application.Current.Properties["ProviderId"].ToString());
                                        objCartModel.ItemName = item.AddonName;
                                        objCartModel.ItemType = "product";
                                        objCartModel.ItemId = int.Parse(item.AddonId);
                                        // The row price adds the surcharge to the add-on price;
                                        // for example 10 plus 2.5 is saved as 12.5.
                                        objCartModel.Price = item.AddonPrice + item.Surcharge;
                                        objCartModel.DeliveryPrice = 0;
                                        // Unlike service add-ons, product rows carry the quantity
                                        // chosen on the add-on page, which must be numeric text.
                                        objCartModel.Quantity = int.Parse(item.Quantity);
                                        objCartModel.IsProduct = true;
                                        objCartModel.IsClass = false;
                                        objCartModel.IsService = false;
                                        objCartModel.IsAddOn = true;
                                        objCartModel.InventoryId = int.Parse(item.InventoryId);
                                        objCartModel.ImageName = item.Image;
                                        // Defaults to "0" on each pass and becomes "1" only for
                                        // home delivery, ship-to-address or point-of-pickup
                                        // options, so a value from an earlier item cannot carry
                                        // over.
                                        objCartModel.IsShippingProductsAvaialble = "0";
                                        objCartModel.ParentCartId = Parentcartid;
                                        if (item.ShippingOption == (int)ShippingTypeEnum.HOME_DELIVERY
                           || item.ShippingOption == (int)ShippingTypeEnum.SHIP_TO_ADDRESS
                           || item.ShippingOption == (int)ShippingTypeEnum.POINT_OF_PICKUP)
                                        {
                                            objCartModel.IsShippingProductsAvaialble = "1";
                                        }
                                        objCartModel.AddressDetailsModel.AddressId = 0;

                                        SaveCartResponseModel objSaveToCart3 = await _cartBusiness.SavetoCart(Application.Current.Properties["CustomerName"].ToString(), Application.Current.Properties["apiKey"].ToString(), objCartModel);
                                        responseMsg = objSaveToCart3.message;
                                        if (objSaveToCart3.message.Trim().ToUpper() == "CART ADDED")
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
                                    string s = ex.Message;
                                }
                            }
                        }
                    }
                    // Reflects the last save made in the slot loop, so a failed add-on in the
                    // final slot shows an alert even when earlier slots were added.
                    if (isSuccess)
                    {
                        ShowCheckOutPopup();
                        Application.Current.Properties["IsCountDownTimerStart"] = "True";
                    }
                    else
                    {
                        // Same mapping as in saveCartDetails: duplicate first, then payment type,
                        // then the Groupon refusal; other messages show nothing.
                        if (responseMsg.ToUpper().Contains("DUPLICATE"))
                        {
                            AlertPopup ap = new AlertPopup("A", "Same record already there in cart for same service.", false, 140, 100);
                            ap.Show();
                        }
                        else if (responseMsg.ToUpper().Contains("PAYMENT"))
                        {
                            AlertPopup ap = new AlertPopup("A", "You cannot have two different payment types (Full, Installment or Recurring) in the same cart for checkout.", false, 140, 100);
                            ap.Show();
                        }
                        else if (responseMsg.ToUpper().Contains("GROUPON SERVICE ITEM CANNOT BE ADDED TO CART"))
                        {
                            AlertPopup ap = new AlertPopup("A", "Groupon Service item can't be added to cart.", false, 140, 100);
                            ap.Show();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string s = ex.Message;
            }

        }
        /// <summary>
        /// show the Success Popup.
        /// </summary>
        /// <returns></returns>
        private async void ShowCheckOutPopup()
        {
            // Used as the title when the "AppointmentName" key was never stored.
            string AppointmentName = "Appointment";
            if (Application.Current.Properties.ContainsKey("AppointmentName"))
            {
                AppointmentName = Application.Current.Properties["AppointmentName"].ToString();
            }
            var popup = new CheckoutsuccessPopup(AppointmentName, AppointmentListPage.objAppointmentListPage.serviceName);
            popup.CallbackEvent += (sender, isPopupdone) =>
            {
                CallbackMethod(sender, isPopupdone);
            };

            await PopupNavigation.Instance.PushAsync(popup);
        }

        /// <summary>
        /// Only a completed popup with continue-shopping chosen goes to the feature list. Both
        /// other cases, a dismissed popup and a completed popup without it, go to the cart page.
        /// </summary>
        private async void CallbackMethod(object sender, bool isPopupdone)
        {
            if (isPopupdone == true)
            {
                // The cast assumes the sender is the CheckoutsuccessPopup from ShowCheckOutPopup,
                // the only place this overload is wired up.
                if (((CheckoutsuccessPopup)sender)._isContinueShopping == true)
                {
                    await Navigation.PushAsync(new FeatureListPage(App.Resolve<IFeatureListBusiness>(), App.Resolve<ICartBusiness>(), false));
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
        /// click event for go to back.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void OnBackButtonClicked(object sender, EventArgs e)
        {
            // Steps back through the WebView's history first and leaves the page only when there
            // is no web page to return to.
            if (this.wvUrl.CanGoBack == true)
            {
                this.wvUrl.GoBack();
            }
            else
            {
                await Navigation.PopAsync();
            }
        }

        /// <summary>
        /// click event for go forward.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnForwardButtonClicked(object sender, EventArgs e)
        {
            // Does nothing when the WebView has no forward history.
            if (this.wvUrl.CanGoForward == true)
            {
                this.wvUrl.GoForward();
            }
        }

        /// <summary>
        /// Override method for onbackbuttonpressed
        /// </summary>
        /// <returns></returns>
        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the hardware back press as handled, so it never closes this
            // page; leaving the page is done through OnBackButtonClicked.
            base.OnBackButtonPressed();
            return true;
        }
        #endregion

    }
}
