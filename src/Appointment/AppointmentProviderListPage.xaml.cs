/*
 * Lists the providers offering one service at one location, lets the user filter and pick one,
 * then sends the booking on to the next page. OnAppearing and pull-to-refresh both run
 * GetDataHandler, which fetches the list once into a field and binds it; the search handlers
 * filter that cached list. A selection stores providerId and providerName, then
 * getMaxAllowedPersons either opens AdditionalPersonPage or falls through to getServiceAddons,
 * which picks the add-on, purchase-number or slot page. The hasClicked flag, cleared by Reset
 * after 800 ms, keeps a burst of selection events from starting that chain more than once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using BaseXamarinApp.Business;
using BaseXamarinApp.Common;
using BaseXamarinApp.Model;

namespace BaseXamarinApp.Views.Appointment
{
    public partial class AppointmentProviderListPage : ContentPage
    {
        private readonly IAppointmentBusiness _appointmentBusiness;
        private readonly ICartBusiness _cartBusiness;
        internal string _serviceId = "";
        private string _locationId = "";
        List<AppointmentProviderItemModel> _appointmentProviderItemModelList;
        List<AppointmentAddOnItemModel> _AppointmentAddOnItemModelList;
        /// <summary>
        /// Points at the most recently constructed instance; the constructor overwrites it each
        /// time, so an older page on the stack is no longer referenced here.
        /// </summary>
        internal static AppointmentProviderListPage objAppointmentProviderListPage;
        internal string providerName;
        internal string providerId;
        bool _userTapped = false;
        AppointmentItemModel _selectedAppoinmentItemModel;
        List<MaximumallowedpersonsModel> _MaximumallowedpersonsModelList;
        bool _AdditionalPersonsAllowed;
        private string _timeZoneId = "";
        /// <summary>
        /// Set after a selection event is handled and cleared by Reset 800 ms later; while it is
        /// set, further selection events do nothing.
        /// </summary>
        bool hasClicked;

        public AppointmentProviderListPage(IAppointmentBusiness appointmentBusiness, ICartBusiness cartBusiness, string serviceId, string locationId, AppointmentItemModel serviceSelectedItem, string timeZoneId)
        {

            _appointmentBusiness = appointmentBusiness;
            _selectedAppoinmentItemModel = serviceSelectedItem;
            _cartBusiness = cartBusiness;
            _serviceId = serviceId;
            _locationId = locationId;
            this._timeZoneId = timeZoneId;

            InitializeComponent();

            objAppointmentProviderListPage = this;
            // The background image path comes from the app-wide properties and is applied only
            // when that key exists; otherwise the XAML default stays.
            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {

                bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();


            }


        }
        protected override void OnAppearing()
        {
            // GetDataHandler is async void, so OnAppearing returns at once and the loader keeps
            // spinning until the fetch finishes or fails.
            AppointmentProviderListLoader.IsRunning = true;
            GetDataHandler();
        }
        private async void GetDataHandler()
        {
            try
            {
                // The list is fetched only while the field is null, so coming back to this page,
                // or pulling to refresh, rebinds the cached list without a new request; a failed
                // fetch resets it to null so the next appearance retries.
                if (_appointmentProviderItemModelList == null)
                {
                    _appointmentProviderItemModelList = new List<AppointmentProviderItemModel>();
                    // For serviceId "12" and locationId "3" the fragment is
                    // "&serviceId=12&locationId=3".
                    var _queryParameter = "&serviceId=" + _serviceId + "&locationId=" + _locationId.ToString();
                    // Both properties must already be set; a missing key throws
                    // KeyNotFoundException, which lands in the catch below.
                    _appointmentProviderItemModelList = (await _appointmentBusiness.GetAppointmentProviderList(Application.Current.Properties["CustomerName"].ToString(), Application.Current.Properties["apiKey"].ToString(), _queryParameter)).ToList();

                }

                ProviderList.ItemsSource = _appointmentProviderItemModelList;


                // Each pass overwrites the placeholder, so the last provider's trimmed DisplayName
                // wins, with the default text when it is blank; an empty list leaves the
                // placeholder as it was.
                foreach (var item in _appointmentProviderItemModelList)
                {
                    searchBar.Placeholder = string.IsNullOrEmpty(item.DisplayName.Trim()) ? "Select/Search Provider" : item.DisplayName.Trim();
                }

                if (_appointmentProviderItemModelList.Count() == 0)
                {
                    noRecordsMessage.IsVisible = true;
                }
                else
                {
                    noRecordsMessage.IsVisible = false;
                }
                // Stops both the loader and the pull-to-refresh spinner. If an exception is thrown
                // before this point, the catch below stops them.
                AppointmentProviderListLoader.IsRunning = false;
                ProviderList.IsRefreshing = false;

            }
            catch (Exception ex)
            {
                var exMessage = ex.Message;
                // Clearing the cache makes the next OnAppearing fetch again instead of reusing
                // whatever was assigned before the failure.
                _appointmentProviderItemModelList = null;
                AppointmentProviderListLoader.IsRunning = false;
                ProviderList.IsRefreshing = false;

            }


        }

        /// <summary>
        /// Runs once extra persons are ruled out: any add-on for the service leads to the add-on
        /// page, otherwise NoSlotSelection chooses between the purchase-number page and the slot
        /// list. Each next page gets fresh instances from App.Resolve rather than this page's
        /// injected fields.
        /// </summary>
        private async void getServiceAddons()
        {
            try
            {
                var _queryParameter = "&serviceId=" + _serviceId.ToString();
                var appointmentAddOnItemModelList = await _appointmentBusiness.GetAppointmentAddOnList(Application.Current.Properties["CustomerName"].ToString(), Application.Current.Properties["apiKey"].ToString(), _queryParameter);
                _AppointmentAddOnItemModelList = appointmentAddOnItemModelList.ToList();
                var count = appointmentAddOnItemModelList.Count();
                if (count > 0)
                {
                    await Navigation.PushAsync(new AppointmentAddOnListPage(App.Resolve<IAppointmentBusiness>(), App.Resolve<ICartBusiness>(), appointmentAddOnItemModelList, _locationId, this._timeZoneId, providerId, _selectedAppoinmentItemModel, null, null));

                }
                else
                {
                    if (_selectedAppoinmentItemModel.NoSlotSelection)
                    {
                        await Navigation.PushAsync(new Appointmentpurchasenumber(App.Resolve<IAppointmentBusiness>(), App.Resolve<ICartBusiness>(), _selectedAppoinmentItemModel, null, null));
                    }
                    else
                    {
                        await Navigation.PushAsync(new AppointmentSlotListNewPage(App.Resolve<IAppointmentBusiness>(), App.Resolve<ICartBusiness>(), _serviceId, _locationId, this._timeZoneId, providerId, _selectedAppoinmentItemModel, null, null, null));
                    }
                }
            }
            catch (Exception ex)
            {
                var exMessage = ex.Message;

            }


        }

        /// <summary>
        /// Needs providerId, set by the selection handler just before the call; for providerId "7"
        /// and serviceId "12" the fragment is "&amp;providerId=7&amp;serviceId=12".
        /// </summary>
        private async void getMaxAllowedPersons()
        {
            try
            {
                var _queryParameter = "&providerId=" + providerId.ToString() + "&serviceId=" + _serviceId.ToString();
                _MaximumallowedpersonsModelList = (await _appointmentBusiness.GetMaxAllowedPersonsList(Application.Current.Properties["CustomerName"].ToString(), Application.Current.Properties["apiKey"].ToString(), _queryParameter)).ToList();
                // Only the last item's flag survives the loop. An empty list leaves the value
                // false.
                _AdditionalPersonsAllowed = false;
                foreach (var item in _MaximumallowedpersonsModelList)
                {
                    _AdditionalPersonsAllowed = item.AdditionalPersonsAllowed;
                }
                if (_AdditionalPersonsAllowed)
                {
                    await Navigation.PushAsync(new AdditionalPersonPage(App.Resolve<IAppointmentBusiness>(), App.Resolve<ICartBusiness>(), _MaximumallowedpersonsModelList, _serviceId, _locationId, this._timeZoneId, providerId, _selectedAppoinmentItemModel));
                }
                else
                {
                    // Not awaited: getServiceAddons is async void and catches its own errors, so
                    // this method ends while the add-on request is still running.
                    getServiceAddons();
                }

            }
            catch (Exception ex)
            {
                var exMessage = ex.Message;

            }


        }

        private void ProviderList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (!hasClicked)
            {
          
            try
            {
                if (e.SelectedItem != null)
                {

                    var item = e.SelectedItem as AppointmentProviderItemModel;
                    // The Where predicate assigns true to each item and the Select assigns false;
                    // ToList forces both, so every item ends with IsSelected false before the
                    // tapped one is marked.
                    _appointmentProviderItemModelList.Where(c => c.IsSelected = true).Select(c => c.IsSelected = false).ToList();
                    item.IsSelected = true;
                    // Clearing the selection raises ItemSelected again with a null item, which
                    // passes the null check above without effect.
                    ProviderList.SelectedItem = null;
                    providerName = item.ServiceProviderName.ToString();
                    providerId = item.Id.ToString();
                    getMaxAllowedPersons();

                }
                hasClicked = true;

            }
                catch (Exception ex)
                {
                    var exMessage = ex.Message;
                    
                }
            }
            // Runs on every event, including ignored ones, so each event schedules another clear
            // of hasClicked 800 ms later.
            Reset();

        }
 async void  Reset()
        {
            await Task.Delay(800);
            await Task.Run(() => { hasClicked = false; });
        }
        private void SearchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            var keyword = ((SearchBar)sender).Text;
            BindFilterResultstoProviderList(keyword);
        }
        /// <summary>
        /// Matches by case-insensitive substring on ServiceProviderName, so "ann" keeps "Joanna";
        /// empty or null text binds the full cached list instance itself.
        /// </summary>
        private void BindFilterResultstoProviderList(string searchText = "")
        {
            try
            {
                List<AppointmentProviderItemModel> _appointmentProviderFilteredItemModelList = new List<AppointmentProviderItemModel>();
                if (!String.IsNullOrEmpty(searchText))
                {
                    foreach (var item in _appointmentProviderItemModelList.Where(i => i.ServiceProviderName.ToLower().Contains(searchText.ToLower())))
                    {
                        _appointmentProviderFilteredItemModelList.Add(item);
                    }
                }
                else
                {
                    _appointmentProviderFilteredItemModelList = _appointmentProviderItemModelList;
                }

                ProviderList.ItemsSource = _appointmentProviderFilteredItemModelList;

                if (_appointmentProviderFilteredItemModelList.Count() == 0)
                {
                    noRecordsMessage.IsVisible = true;
                }
                else
                {
                    noRecordsMessage.IsVisible = false;
                }

            }
            catch(Exception ex)
            {
                var exMessage = ex.Message;

            }
        }

        /// <summary>
        /// Filters on every keystroke, the same way the search button does.
        /// </summary>
        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            var keyword = ((SearchBar)sender).Text;
            BindFilterResultstoProviderList(keyword);
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning false lets the default back navigation proceed.
            base.OnBackButtonPressed();

            return false;
        }

        private void Handle_Refreshing(object sender, EventArgs e)
        {
            try
            {
                // The ListView shows its own refresh spinner here, so the page loader is kept off.
                AppointmentProviderListLoader.IsRunning = false;
                GetDataHandler();

            }

            catch (Exception ex)
            {
                var exMessage = ex.Message;

            }
        }
    }
}
