/*
 * Shows the appointment locations for one chosen service and lets the user pick one. Each time the
 * page appears it fetches the locations through the appointment business layer, binds them to the
 * list, and shows a no-records message when the list is empty. Typing in the search bar or
 * pressing its search button re-filters that loaded list in memory. Picking a row opens the
 * provider list page, passing on the service id, location id, selected service item and the
 * location's time zone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Appointment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppointmentLocationListPage : ContentPage
    {
        #region Local Variables
        private readonly IAppointmentBusiness _appointmentBusiness;
        private readonly ICartBusiness _cartBusiness;
        private List<CartModel> _cartModelList = null;

        string serviceId = string.Empty;
        /// <summary>
        /// Set in the constructor, so it holds the most recently constructed page; each new page
        /// overwrites it.
        /// </summary>
        internal static AppointmentLocationListPage objAppointmentLocationListPage = null;
        AppointmentItemModel _selectedAppoinmentItemModel = null;


        /// <summary>
        /// Full unfiltered result of the last load; the search filter always reads from this, never
        /// from the currently bound items.
        /// </summary>
        List<AppointmentLocationItemModel> _appointmentLocationItemModelList = null;
        /// <summary>
        /// Starts as "0" and is overwritten by each row selection.
        /// </summary>
        string locationId = "0";
        string locationName = string.Empty;

        #endregion

        #region Constructor
        public AppointmentLocationListPage(IAppointmentBusiness appointmentBusiness, ICartBusiness cartBusiness, string _serviceId, AppointmentItemModel serviceSelectedItem)
        {
            _appointmentBusiness = appointmentBusiness;
            serviceId = _serviceId;
            _cartBusiness = cartBusiness;
            _selectedAppoinmentItemModel = serviceSelectedItem;
            InitializeComponent();
            objAppointmentLocationListPage = this;
        }
        #endregion

        #region Private Methods
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, including coming back from the provider page, so the list
            // is refetched and any search filter is dropped.
            GetDataHandler();
        }

        private async void GetDataHandler()
        {
            try
            {
                // Reset before the await, so a search typed while the fetch is pending filters an
                // empty list rather than stale data.
                _appointmentLocationItemModelList = new List<AppointmentLocationItemModel>();

                // For example, serviceId "12" gives "&serviceId=12".
                var strParameters = "&serviceId=" + serviceId.ToString();
                // Requires "CustomerName" and "apiKey" in Application.Current.Properties; if
                // either is missing the lookup throws and the catch stops the loader and shows
                // an error.
                _appointmentLocationItemModelList = (await _appointmentBusiness.GetAppointmentLocationList(Application.Current.Properties["CustomerName"].ToString(), Application.Current.Properties["apiKey"].ToString(), strParameters)).ToList();

                LocationList.ItemsSource = _appointmentLocationItemModelList;

                if (_appointmentLocationItemModelList.Count() == 0)
                {
                    noRecordsMessage.IsVisible = true;
                }
                else
                {
                    noRecordsMessage.IsVisible = false;
                }
                // The loader starts running in XAML and is stopped here, or in the catch below
                // when loading fails.
                AppointmentLocationLoader.IsRunning = false;
            }
            catch (Exception ex)
            {
                string exMessage = ex.Message;
                AppointmentLocationLoader.IsRunning = false;
                await DisplayAlert("Error", "Unable to load locations.", "OK");
            }
        }

        private async void LocationList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                if (e.SelectedItem != null)
                {
                    AppointmentLocationItemModel _appointmentLocationItemModel = e.SelectedItem as AppointmentLocationItemModel;
                    // Clearing the selection lets the same row be tapped again; it raises
                    // ItemSelected once more with a null item, which the check above ignores.
                    LocationList.SelectedItem = null;
                    locationId = _appointmentLocationItemModel.Id.ToString();
                    locationName = _appointmentLocationItemModel.Name.ToString();
                    // The business services for the next page come from App.Resolve rather than
                    // this page's fields.
                    await Navigation.PushAsync(new AppointmentProviderListPage(App.Resolve<IAppointmentBusiness>(), App.Resolve<ICartBusiness>(), serviceId.ToString(), locationId, _selectedAppoinmentItemModel, _appointmentLocationItemModel.TimeZoneId));
                }
            }
            catch (Exception ex)
            {
                string exMessage = ex.Message;
            }
        }


        private void SearchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            string searchText = ((SearchBar)sender).Text;
            BindFilterResultstoLocationList(searchText);
        }

        private void BindFilterResultstoLocationList(string searchText = "")
        {
            try
            {
                List<AppointmentLocationItemModel> filteredresults = new List<AppointmentLocationItemModel>();

                // A null or empty search restores the full list; otherwise names match by
                // lower-cased substring, so "north" matches "Northside Clinic".
                if (!string.IsNullOrEmpty(searchText))
                {
                    foreach (var item in _appointmentLocationItemModelList.Where(i => i.Name.ToLower().Contains(searchText.ToLower())))
                        filteredresults.Add(item);

                }
                else
                {
                    // This is the same list instance as the loaded data, not a copy.
                    filteredresults = _appointmentLocationItemModelList;
                }

                LocationList.ItemsSource = filteredresults;



                // The no-records message reflects the filtered count, so it also shows when a
                // search matches nothing.
                if (filteredresults.Count() == 0)
                {
                    noRecordsMessage.IsVisible = true;
                }
                else
                {
                    noRecordsMessage.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                string exMessage = ex.Message;
            }
        }

        /// <summary>
        /// Both search handlers call the same filter, so results update on every keystroke as well
        /// as on pressing search.
        /// </summary>
        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            string searchText = ((SearchBar)sender).Text;
            BindFilterResultstoLocationList(searchText);
        }



        private void Button_Clicked(object sender, EventArgs e)
        {
        }

        #endregion
    }
}
