/*
 * Shows one chosen service (name, price or price range, deposit split, description, image) and
 * runs the first booking step, choosing a location. Each time the page appears it fills its labels
 * from the service model and from the list page's static instance, then loads the locations for
 * the service once and caches them. One location is picked automatically and a Next tap is shown;
 * several locations are shown as a list. A location pick or Next then branches on
 * NewBookingProcess: the new flow checks allowed persons, then add-ons, then slots, while the old
 * flow looks up providers and goes to add-ons, quantity, slots or the provider list. The handlers
 * share the _userTapped flag to drop overlapping taps, and the page stores itself in a static
 * field with its location, provider and cost fields left internal.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using BaseXamarinApp.Views.PopUp;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using Unity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Appointment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppointmentListItemPage : ContentPage
    {
        private readonly IAppointmentBusiness _appointmentBusiness;
        private readonly ICartBusiness _cartBusiness;
        /// <summary>
        /// _appointmentId is the service id as text and is put into every request filter as
        /// serviceId.
        /// </summary>
        private string _appointmentId, _group, _name;
        private int _id;
        /// <summary>
        /// Price text with dollar signs removed. Four spaces here means no price is shown.
        /// </summary>
        internal string _cost;
        private string _duration;
        internal Boolean _isGroupOn;
        private List<AppointmentLocationItemModel> _appointmentLocationItemModelList;
        /// <summary>
        /// Set in OnAppearing rather than the constructor, so it refers to the instance that
        /// appeared last.
        /// </summary>
        internal static AppointmentListItemPage objAppointmentListItemPage;
        /// <summary>
        /// Location and time zone come from the selected or the only location. The provider id and
        /// name stay empty until exactly one provider is found for that location.
        /// </summary>
        internal string locationName,locationId,_serviceProviderId,_serviceProviderName,timeZoneId;
        public string _username,_apiKey,_customerId;
        /// <summary>
        /// Shared re-entry flag for the tap and selection handlers. OnAppearing clears it each time
        /// the page is shown again.
        /// </summary>
        private Boolean _userTapped;
        private AppointmentItemModel _selectedAppoinmentItemModel;
        private List<AppointmentAddOnItemModel> _AppointmentAddOnItemModelList;
        private List<MaximumallowedpersonsModel> _MaximumallowedpersonsModelList;
        /// <summary>
        /// After getMaxAllowedPersons runs, this holds the flag of the last entry in the
        /// allowed-persons list.
        /// </summary>
        private Boolean _AdditionalPersonsAllowed;
        /// <summary>
        /// The cell whose frame border is currently highlighted, so the next tap can clear it.
        /// </summary>
        private ViewCell lastCell;

        /// <summary>
        /// The three Application.Current.Properties reads use the indexer, so the keys must already
        /// be stored or construction throws.
        /// </summary>
        public AppointmentListItemPage(IAppointmentBusiness appointmentBusiness, ICartBusiness cartBusiness, AppointmentItemModel serviceSelectedItem)
        {
            _appointmentBusiness = appointmentBusiness;
            _cartBusiness = cartBusiness;
            _selectedAppoinmentItemModel = serviceSelectedItem;
            _group = serviceSelectedItem.ServiceType;
            _name = serviceSelectedItem.Name;
            _id = serviceSelectedItem.Id;
            // A positive deposit check takes ServiceCost instead of Cost. In both cases the text
            // loses its dollar signs, so a value whose text is "$50.00" becomes "50.00".
            if (serviceSelectedItem.InitialDepositChk > 0)
            {
                _cost = serviceSelectedItem.ServiceCost.ToString().Replace("$", "");
            }
            else
            {
                _cost = serviceSelectedItem.Cost.ToString().Replace("$", "");
            }
            _duration = serviceSelectedItem.Duration;
            _isGroupOn = serviceSelectedItem.GrouponRequired;          
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();

            // Must run before bgImage and the other named controls are touched.
            this.InitializeComponent();
            // A new booking starts here: add-ons picked in an earlier booking must not be saved
            // with this one.
            AppointmentAddOnListPage.objAppointmentAddOnListPage = null;

            // The service id is also copied again in OnAppearing. The provider fields start empty,
            // so the Next tap sends the user to the provider list unless a single provider is
            // found.
            _appointmentId = _id.ToString();
            _serviceProviderId = "";
            _serviceProviderName = "";

            // Unlike the reads above, this key is optional and is checked first.
            if(Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
            }
        }
        /// <summary>
        /// Runs on first display and again after each pushed page is popped, so labels are refilled
        /// and the tap guard is released every time.
        /// </summary>
        protected override async void OnAppearing()
        {
            try
            {
                // The loader is hidden after a fixed 700 ms wait. GetDataHandler is async void and
                // not awaited, so the location request may still be running when the loader hides.
                AppointmentLocationLoader.IsRunning = true;
                AppointmentLocationLoader.IsVisible = true;
                objAppointmentListItemPage = this;
                AppointmentItemContentPage.Title = _group.ToString();
                pageTitle.Text = _group.ToString();
                lblName.Text = _name;
                _appointmentId = _id.ToString();
                _userTapped = false;
                // A price range text from the list page takes priority over the single cost.
                // Duration gets a " Mins" suffix in both branches.
                if (AppointmentListPage.objAppointmentListPage.displayPriceRangeText != "" && AppointmentListPage.objAppointmentListPage.displayPriceRangeText != null)
                {
                    lblCost.Text = AppointmentListPage.objAppointmentListPage.displayPriceRangeText.ToString();
                    lblDuration.Text = _duration.ToString() + " Mins";
                }
                else
                {
                    // A cost of exactly four spaces hides the price block; a value that does not
                    // parse as a double is shown as it is.
                    if (_cost == "    ")
                    {
                        slPriceVisible.IsVisible = false;
                    }
                    else
                    {
                        slPriceVisible.IsVisible = true;
                        // The cost is formatted as currency in the current culture, so "50"
                        // becomes "$50.00" under en-US. Text that does not parse, such as "Free",
                        // is shown unchanged.
                        lblCost.Text = double.TryParse(_cost, out double costValue) ? string.Format("{0:C2}", costValue) : _cost;
                    }
                    lblDuration.Text = _duration.ToString() + " Mins";

                }
                // The deposit rows are hidden when a range is shown with a positive deposit. Only
                // "" is excluded in this test, so a null range text with a positive deposit also
                // hides both rows.
                if (AppointmentListPage.objAppointmentListPage.displayPriceRangeText != "" && AppointmentListPage.objAppointmentListPage.initialDeposit > 0)
                {
                    slInitialDeposit.IsVisible = false;
                    slFinalPayment.IsVisible = false;
                }
                else if (AppointmentListPage.objAppointmentListPage.initialDepositChk > 0 && AppointmentListPage.objAppointmentListPage.initialDeposit > 0)
                {
                    slInitialDeposit.IsVisible = true;
                    slFinalPayment.IsVisible = true;
                    lblInitialDeposit.Text = string.Format("{0:C2}", AppointmentListPage.objAppointmentListPage.initialDeposit);
                    if (AppointmentListPage.objAppointmentListPage.finalPayment > 0)
                    {
                        lblFinalPayment.Text = string.Format("{0:C2}", AppointmentListPage.objAppointmentListPage.finalPayment);
                    }
                    else
                    {
                        lblFinalPayment.Text = "Finalized at checkout";
                    }
                }
                else
                {
                    slInitialDeposit.IsVisible = false;
                    slFinalPayment.IsVisible = false;
                }
                lblDescription.Text = AppointmentListPage.objAppointmentListPage.description.ToString();
                // Descriptions over 140 characters are cut to three lines with an ellipsis, and
                // the "more" label is made visible. Shorter ones wrap in full.
                if (AppointmentListPage.objAppointmentListPage.description.ToString().Length > 140)
                {
                    lblDescription.LineBreakMode = LineBreakMode.TailTruncation;
                    lblDescription.MaxLines = 3;
                    lblmore.IsVisible = true;
                }
                else
                {
                    lblDescription.LineBreakMode = LineBreakMode.CharacterWrap;
                    lblmore.IsVisible = false;
                }
                imgService.Source = AppointmentListPage.objAppointmentListPage.imageSourceForViewPage.ToString();

                // Not awaited, so the page continues straight to the delay below.
                GetDataHandler();
                await System.Threading.Tasks.Task.Delay(700);
                AppointmentLocationLoader.IsRunning = false;
                AppointmentLocationLoader.IsVisible = false;
            }
            catch (Exception ex)
            {
                string err = ex.Message;
                AppointmentLocationLoader.IsRunning = false;
                AppointmentLocationLoader.IsVisible = false;
            }

        }
        /// <summary>
        /// Loads the locations for the service and sets up either the single-location view or the
        /// list. The request is made only while the cached list is null, so later appearances and
        /// refreshes reuse it.
        /// </summary>
        private async void GetDataHandler()
        {
            try
            {
                if (_appointmentLocationItemModelList == null)
                {
                    // For a service id of 42 the filter is "&serviceId=42".
                    var filters = "" + "" + "&serviceId=" + _appointmentId.ToString();
                    _appointmentLocationItemModelList = (await _appointmentBusiness.GetAppointmentLocationList(Application.Current.Properties["CustomerName"].ToString(), Application.Current.Properties["apiKey"].ToString(), filters)).ToList();
                }

                // An empty result changes none of the location controls.
                if (_appointmentLocationItemModelList.Count() != 0)
                {
                    // With exactly one location there is nothing to choose, so its id, name and
                    // time zone are stored here and Next replaces the list.
                    if (_appointmentLocationItemModelList.Count() == 1)
                    {
                        slNext.IsVisible = true;
                        stcSingleLocation.IsVisible = true;
                        lblLocationName.Text = _appointmentLocationItemModelList[0].Name;
                        locationId = _appointmentLocationItemModelList[0].Id;
                        locationName = _appointmentLocationItemModelList[0].Name;
                        timeZoneId = _appointmentLocationItemModelList[0].TimeZoneId;
                        LocationList.IsEnabled = false;
                        LocationList.IsVisible = false;
                        locationSelectionMsg.IsVisible = false;

                        // NewBookingProcess services hide the provider row and make no provider
                        // request at this step.
                        if(_selectedAppoinmentItemModel.NewBookingProcess)
                        {
                            stcSingleResource.IsVisible = false;
                        }
                        else
                        {
                            // For service 42 at location 7 the filter is
                            // "&serviceId=42&locationId=7".
                            var filters1 = "" + "&serviceId=" + _appointmentId.ToString() + "&locationId=" + locationId.ToString() + "";
                            var provider = (await _appointmentBusiness.GetAppointmentProviderList(Application.Current.Properties["CustomerName"].ToString(), Application.Current.Properties["apiKey"].ToString(), filters1));
                            // A provider is adopted only when exactly one comes back. With none or
                            // several, the id stays empty and Next opens the provider list page.
                            if (provider.Count() == 1)
                            {
                                stcSingleResource.IsVisible = true;
                                resourceLbl.Text = _selectedAppoinmentItemModel.OnlineResourceDisplayName + ":";
                                // Generic entries ("any available provider", "male" or "female",
                                // compared trimmed and in lower case) show an assignment text
                                // instead of the name. Which text is shown depends on the stored
                                // ProviderId property matching one fixed value, and that key must
                                // exist.
                                if (provider.ToList()[0].ServiceProviderName.ToString().Trim().ToLower() == "any available provider" || provider.ToList()[0].ServiceProviderName.ToString().Trim().ToLower() == "male" || provider.ToList()[0].ServiceProviderName.ToString().Trim().ToLower() == "female")
                                {
                                    if (Application.Current.Properties["ProviderId"].ToString() == "2669")
                                    {
                                        lblResourceName.Text = "Assigned by Northwind Diagnostics";
                                    }
                                    else
                                    {
                                        lblResourceName.Text = "Assigned by business";
                                    }
                                }
                                else
                                {
                                    lblResourceName.Text = provider.ToList()[0].ServiceProviderName.ToString();
                                }
                                // The id is kept even for generic entries, so Next goes on to the
                                // add-on check and not to the provider list.
                                _serviceProviderId = provider.ToList()[0].Id;
                                _serviceProviderName = provider.ToList()[0].ServiceProviderName;
                            }
                        }
                    }
                    else
                    {
                        // With several locations, Next stays hidden and the user must pick from
                        // the list.
                        slNext.IsVisible = false;
                        stcSingleLocation.IsVisible = false;
                        LocationList.IsEnabled = true;
                        LocationList.IsVisible = true;
                        locationSelectionMsg.IsVisible = true;
                    }
                    LocationList.ItemsSource = _appointmentLocationItemModelList;
                    // Each row gets 55 units plus one extra row, so 3 locations give a height of
                    // 220.
                    LocationList.HeightRequest = (55 * _appointmentLocationItemModelList.Count) + 55;
                    LocationList.IsRefreshing = false;
                }
            }
            catch (Exception ex)
            {
                string err = ex.Message;
            }
        }

        /// <summary>
        /// Used by the old booking process once a provider is known: add-ons go first, otherwise
        /// the quantity page for a service booked without a slot, else the slot list with that
        /// provider.
        /// </summary>
        private async void CheckServiceAddons()
        {
            try
            {
                // The review and the cart saves read the provider from the provider page's static
                // instance, so the provider picked here is handed on through one.
                AppointmentProviderListPage.objAppointmentProviderListPage = new AppointmentProviderListPage(App.Resolve<IAppointmentBusiness>(), App.Resolve<ICartBusiness>(), _appointmentId, locationId, _selectedAppoinmentItemModel, timeZoneId) { providerId = _serviceProviderId, providerName = _serviceProviderName };
                // Here the provider is already fixed. The order is add-ons if there are any, then
                // the quantity page for services booked without a slot, else the slot list.
                var filters = "" + "&serviceId=" + _appointmentId.ToString();
                var productAddOns = (await _appointmentBusiness.GetAppointmentAddOnList(Application.Current.Properties["CustomerName"].ToString(), Application.Current.Properties["apiKey"].ToString(), filters));

                if (productAddOns.Count() > 0)
                {
                    await Navigation.PushAsync(new AppointmentAddOnListPage(App.Resolve<IAppointmentBusiness>(), App.Resolve<ICartBusiness>(), productAddOns, locationId, timeZoneId, _serviceProviderId, _selectedAppoinmentItemModel, null, null));
                }
                else if (_selectedAppoinmentItemModel.NoSlotSelection)
                {
                    await Navigation.PushAsync(new Appointmentpurchasenumber(App.Resolve<IAppointmentBusiness>(), App.Resolve<ICartBusiness>(), _selectedAppoinmentItemModel, null, null));
                }
                else
                {
                    await Navigation.PushAsync(new AppointmentSlotListNewPage(App.Resolve<IAppointmentBusiness>(), App.Resolve<ICartBusiness>(), _appointmentId, locationId, timeZoneId, _serviceProviderId, _selectedAppoinmentItemModel, null, null, null));
                }
                // Reached only after the pushed page has been handed to navigation. A failure
                // leaves the flag to the caller.
                _userTapped = false;
            }
            catch (Exception ex)
            {
                string err = ex.Message;
            }
        }
        private async void LocationList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Re-entry guard: while a selection is being handled, further taps and selections are
            // ignored. In the NewBookingProcess branch the flag is set but never cleared here, so
            // later selections on this page stay blocked until OnAppearing resets it or the
            // follow-up request fails.
            if (_userTapped)
                return;
            try
            {
                //Deselect Item
                if (e.SelectedItem == null)
                {
                    // Setting SelectedItem to null below raises this handler again. Returning here
                    // keeps that reset from starting another booking step.
                    return;
                }
                _userTapped = true;
                //check the bool property of all the object in the model and set isselected property to false
                _serviceProviderId = "";
                _serviceProviderName = "";
                stcSingleResource.IsVisible = false;
                var locationItem = e.SelectedItem as AppointmentLocationItemModel;
                // The Select assigns as a side effect. ToList is what makes the lazy query run,
                // leaving only the new item marked as selected.
                _appointmentLocationItemModelList.Where(c => c.IsSelected == true).Select(c => c.IsSelected = false).ToList();
                locationItem.IsSelected = true;
                locationId = locationItem.Id.ToString();
                locationName = locationItem.Name.ToString();
                timeZoneId = locationItem.TimeZoneId.ToString();
                // New-flow services go straight to the allowed-persons check with the location
                // just stored.
                if (_selectedAppoinmentItemModel.NewBookingProcess)
                {
                    stcSingleResource.IsVisible = false;
                    getMaxAllowedPersons();
                }
                else
                {
                    // This is the same single-provider lookup as in GetDataHandler, repeated for
                    // the location just picked.
                    var filters1 = "" + "&serviceId=" + _appointmentId.ToString() + "&locationId=" + locationId.ToString() + "";
                    var provider = (await _appointmentBusiness.GetAppointmentProviderList(Application.Current.Properties["CustomerName"].ToString(), Application.Current.Properties["apiKey"].ToString(), filters1));
                    if (provider.Count() == 1)
                    {
                        stcSingleResource.IsVisible = true;
                        resourceLbl.Text = _selectedAppoinmentItemModel.OnlineResourceDisplayName;
                        if (provider.ToList()[0].ServiceProviderName.ToString().Trim().ToLower() == "any available provider" || provider.ToList()[0].ServiceProviderName.ToString().Trim().ToLower() == "male" || provider.ToList()[0].ServiceProviderName.ToString().Trim().ToLower() == "female")
                        {
                            if (Application.Current.Properties["ProviderId"].ToString() == "2669")
                            {
                                lblResourceName.Text = "Assigned by Northwind Diagnostics";
                            }
                            else
                            {
                                lblResourceName.Text = "Assigned by business";
                            }
                        }
                        else
                        {
                            lblResourceName.Text = provider.ToList()[0].ServiceProviderName.ToString();
                        }
                        _serviceProviderId = provider.ToList()[0].Id;
                        _serviceProviderName = provider.ToList()[0].ServiceProviderName;
                    }
                    // A known provider goes to the add-on check. Otherwise the user picks a
                    // provider on the provider list page.
                    if (!string.IsNullOrEmpty(_serviceProviderId))
                    {
                        CheckServiceAddons();
                    }
                    else
                    {
                        await Navigation.PushAsync(new AppointmentProviderListPage(App.Resolve<IAppointmentBusiness>(), App.Resolve<ICartBusiness>(), _appointmentId.ToString(), locationId, _selectedAppoinmentItemModel, timeZoneId));
                    }
                    // CheckServiceAddons is async void and not awaited, so the flag is cleared
                    // once that method reaches its first await, before its navigation happens.
                    _userTapped = false;
                }
                // Clearing the selection lets the same location be picked again later.
                LocationList.SelectedItem = null;
            }
            catch (Exception ex)
            {
                string err = ex.Message;
                _userTapped = false;
            }
        }
        /// <summary>
        /// Next is shown only in the single-location case, so the location fields were already set
        /// by GetDataHandler.
        /// </summary>
        private async void TapGestureRecognizernext_TappedNext(object sender, EventArgs e)
        {
            if (_userTapped)
                return;
            try
            {
                // The new flow does not set the guard here, so repeated taps can each start an
                // allowed-persons check.
                if(_selectedAppoinmentItemModel.NewBookingProcess)
                {
                    getMaxAllowedPersons();
                }
                else
                {
                    _userTapped = true;
                    if (!string.IsNullOrEmpty(_serviceProviderId))
                    {
                        CheckServiceAddons();
                    }
                    else
                    {
                        await Navigation.PushAsync(new AppointmentProviderListPage(App.Resolve<IAppointmentBusiness>(), App.Resolve<ICartBusiness>(), _appointmentId.ToString(), locationId, _selectedAppoinmentItemModel, timeZoneId));
                    }
                    _userTapped = false;
                }
            }
            catch (Exception ex)
            {
                string err = ex.Message;
            }
        }
        /// <summary>
        /// Opens the full description, which the label may have cut to three lines, in a popup
        /// titled "Description" with animation.
        /// </summary>
        private async void MoreLabel_Tapped(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PushAsync(new DescriptionPopup(AppointmentListPage.objAppointmentListPage.description.ToString(), "Description"), true);
        }
        /// <summary>
        /// Second step of the new flow. Add-ons come first, then the slot list, always with an
        /// empty provider id.
        /// </summary>
        private async void getServiceAddons()
        {
            try
            {
                //First Priority
                var filters = "" + "&serviceId=" + _appointmentId.ToString();
                var productAddOns = (await _appointmentBusiness.GetAppointmentAddOnList(Application.Current.Properties["CustomerName"].ToString(), Application.Current.Properties["apiKey"].ToString(), filters));
                // The list is kept in a field. The count check below reads the returned sequence.
                _AppointmentAddOnItemModelList = productAddOns.ToList();

                if (productAddOns.Count() > 0)
                {
                    await Navigation.PushAsync(new AppointmentAddOnListPage(App.Resolve<IAppointmentBusiness>(), App.Resolve<ICartBusiness>(), productAddOns, locationId, timeZoneId, "", _selectedAppoinmentItemModel, null, null));
                }
                else
                {
                    //second priority
                    if (_selectedAppoinmentItemModel.NewBookingProcess)
                    {
                        await Navigation.PushAsync(new AppointmentSlotListNewPage(App.Resolve<IAppointmentBusiness>(), App.Resolve<ICartBusiness>(), _appointmentId, locationId, timeZoneId, "", _selectedAppoinmentItemModel, null, null, null));
                    }
                    else
                    {
                        //third priority
                        if (_selectedAppoinmentItemModel.NoSlotSelection)
                        {
                            await Navigation.PushAsync(new Appointmentpurchasenumber(App.Resolve<IAppointmentBusiness>(), App.Resolve<ICartBusiness>(), _selectedAppoinmentItemModel, null, null));
                        }
                        else
                        {
                            await Navigation.PushAsync(new AppointmentSlotListNewPage(App.Resolve<IAppointmentBusiness>(), App.Resolve<ICartBusiness>(), _appointmentId, locationId, timeZoneId, "", _selectedAppoinmentItemModel, null, null, null));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string err = ex.Message;
                // On failure the guard is released so the user can pick a location again.
                _userTapped = false;
            }
        }
        /// <summary>
        /// First step of the new flow. If extra persons are allowed, the additional-person page
        /// gets the full allowed-persons list. Otherwise the flow continues to the add-on step.
        /// </summary>
        private async void getMaxAllowedPersons()
        {
            try
            {
                // The provider id is sent empty, so for service 42 the filter is
                // "&providerId=&serviceId=42".
                var filters = "" + "&providerId=" + "" + "&serviceId=" + _appointmentId.ToString();

                var _MaximumallowedpersonsModelOutput = (await _appointmentBusiness.GetMaxAllowedPersonsList(Application.Current.Properties["CustomerName"].ToString(), Application.Current.Properties["apiKey"].ToString(), filters));
                _MaximumallowedpersonsModelList = _MaximumallowedpersonsModelOutput.ToList();
                if(_MaximumallowedpersonsModelList.Count>0)
                {
                    // Each entry overwrites the flag, so the last one decides. The list [true,
                    // false] leads to the add-on step.
                    foreach (var item in _MaximumallowedpersonsModelList)
                    {
                        _AdditionalPersonsAllowed = item.AdditionalPersonsAllowed;
                    }
                    if(_AdditionalPersonsAllowed)
                    {
                        await Navigation.PushAsync(new AdditionalPersonPage(App.Resolve<IAppointmentBusiness>(), App.Resolve<ICartBusiness>(), _MaximumallowedpersonsModelList, _appointmentId, locationId,timeZoneId, "", _selectedAppoinmentItemModel));
                    }
                    else
                    {
                        getServiceAddons();
                    }
                }
                else
                {
                    // No allowed-persons data means no extra persons, and the flow continues with
                    // add-ons.
                    getServiceAddons();
                }
                
            }
            catch (Exception ex)
            {
                string err = ex.Message;
                // The guard set by the location selection is released here when the request or the
                // navigation fails.
                _userTapped = false;
            }
        }
        /// <summary>
        /// Pull-to-refresh reruns the location handler. With the cached list this redraws the same
        /// locations, and a non-empty list clears the refreshing state.
        /// </summary>
        private void Handle_Refreshing(object sender, EventArgs e)
        {
            try
            {
                GetDataHandler();
            }
            catch (Exception ex)
            {
                string err = ex.Message;
            }
        }
        /// <summary>
        /// Moves the highlight to the tapped cell. Each cell's View is cast to a Frame, so a cell
        /// with any other root view throws into the catch below.
        /// </summary>
        private void ViewCell_Tapped(object sender, EventArgs e)
        {
            if (_userTapped)
                return;
            try
            {
                _userTapped = true;
                // The previous cell's border is cleared first, so only one cell is highlighted at
                // a time.
                if (lastCell != null)
                {
                    ((Xamarin.Forms.Frame)lastCell.View).BorderColor = Color.Transparent;
                }
                ViewCell viewCell = (ViewCell)sender;
                if (viewCell.View != null)
                {
                    ((Xamarin.Forms.Frame)viewCell.View).BorderColor = Color.FromHex("#3B97D2");
                    // Only a cell that actually has a view becomes the new highlighted cell.
                    lastCell = viewCell;
                }
                _userTapped = false;
            }
            catch (Exception ex)
            {
                string err = ex.Message;
            }
        }
    }
}
