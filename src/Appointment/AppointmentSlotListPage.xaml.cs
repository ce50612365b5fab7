/*
 * Loads the appointment slots for one service, location and resource on the date picked in the
 * page and lets the user choose one. The constructor stores the ids, starts the loader and calls
 * GetDataHandler, and each new date in the picker calls it again. GetDataHandler builds a query
 * string from the ids and the date and passes it with the stored customer name and api key to the
 * appointment business. It binds the results to SlotList and stops the loader whether the call
 * succeeds or fails. Picking a slot that is not "Not Available" stores its formatted time in
 * slotTime and opens the review page.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Appointment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppointmentSlotListPage : ContentPage
    {
        private readonly IAppointmentBusiness _appointmentBusiness;
        private readonly ICartBusiness _cartBusiness;
        private List<CartModel> _cartModelList = null;
        private String _serviceId;
        private String _locationId;
        private String _resourceId;
        /// <summary>
        /// Set in the constructor, so it always points to the most recently built page and each new
        /// instance replaces it.
        /// </summary>
        internal static AppointmentSlotListPage objAppointmentSlotListPage;

        public AppointmentSlotListPage(IAppointmentBusiness appointmentBusiness, ICartBusiness cartBusiness, string serviceId, string locationId, string resourceId)
        {

            _appointmentBusiness = appointmentBusiness;
            _serviceId = serviceId;
            _locationId = locationId;
            _resourceId = resourceId;
            _cartBusiness = cartBusiness;
            InitializeComponent();
            objAppointmentSlotListPage = this;
            AppointmentSlotListLoader.IsRunning = true;
            // GetDataHandler is async void, so the constructor returns before the slots arrive and
            // the loader keeps running until the call ends.
            GetDataHandler();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        List<AppointmentSlotItemModel> _appointmentSlotItemModelList = null;

        private async void GetDataHandler()
        {
            try
            {
                _appointmentSlotItemModelList = new List<AppointmentSlotItemModel>();
                // The start date is the picker's date in yyyy-MM-dd form, and the string begins
                // with "&" ahead of serviceId; a null _locationId throws here and the catch below
                // handles it.
                string url = "&serviceId=" + _serviceId + "&locationId=" + _locationId.ToString() + "&resourceId=" + (_resourceId) + "&startDate=" + startDate.Date.ToString("yyyy-MM-dd") + "&timezon=5.30&dst=0&resultType=getSlots";
                AppointmentSlotListLoader.IsRunning = true;
                // Both keys must already be in Application.Current.Properties; a missing key
                // throws, and the catch below reports it.
                var items = await _appointmentBusiness.GetAppointmentSlotList(Application.Current.Properties["CustomerName"].ToString(), Application.Current.Properties["apiKey"].ToString(), url);
                _appointmentSlotItemModelList = items.ToList();
                SlotList.ItemsSource = _appointmentSlotItemModelList;
                // With no slots returned, the list shows this text in place of rows.
                if (_appointmentSlotItemModelList.Count() == 0)
                {
                    SlotList.EmptyView = "No data to display";
                }
                AppointmentSlotListLoader.IsRunning = false;
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
                // The loader is stopped on this path too, so a failed load never leaves it
                // spinning.
                AppointmentSlotListLoader.IsRunning = false;
                await DisplayAlert("Error", "Unable to load slots.", "OK");
            }

        }

        private async void Button_Clicked(object sender, System.EventArgs e)
        {
            // All four trailing arguments are null.
            await Navigation.PushAsync(new AppointmentPersonListPage(App.Resolve<IAppointmentBusiness>(), App.Resolve<ICartBusiness>(), null, null, null, null));
        }

        private void DatePicker_DateSelected(object sender, DateChangedEventArgs e)
        {
            // Reloads for the new date, replacing the bound list rather than adding to it.
            GetDataHandler();
        }

        string Date = "";
        internal string slotTime;

        private async void OnCollectionViewSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                var previousSelection = e.PreviousSelection;
                var currentSelection = e.CurrentSelection;
                foreach (AppointmentSlotItemModel currentItem in currentSelection)
                {
                    // "Not Available" slots are skipped, so choosing one neither sets slotTime nor
                    // navigates.
                    if (currentItem.Slot != "Not Available")
                    {
                        // A Slot text that does not parse as a date throws, and the catch below
                        // ends the handler without navigating.
                        var stdSlotDate = Convert.ToDateTime(currentItem.Slot.ToString());
                        // The time is assigned, so slotTime holds only the latest selection.
                        slotTime = stdSlotDate.ToString("ddd, dd MMM yyyy hh:mm tt");
                        await Navigation.PushAsync(new AppointmentReviewPage(App.Resolve<IAppointmentBusiness>(), App.Resolve<ICartBusiness>(), App.Resolve<IAddressBusiness>(), null, null, null, null));
                    }
                }
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
            }
        }

        private void UpdateSelectionData(IEnumerable<object> previousSelectedContact,
                                 IEnumerable<object> currentSelectedContact)
        {
            var stdSlotDate = Convert.ToDateTime((currentSelectedContact.FirstOrDefault() as AppointmentSlotItemModel).Slot.ToString());
            // Unlike the selection handler, this appends each time plus a newline; an empty
            // current selection makes FirstOrDefault return null and the Slot access throws.
            slotTime += stdSlotDate.ToString("ddd, dd MMM yyyy hh:mm tt")+"\n";
        }

        private async void TapGestureRecognizernext_TappedNext(object sender, EventArgs e)
        {
            
        }
    }
}
