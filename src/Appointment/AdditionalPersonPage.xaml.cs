/*
 * A page where the user picks how many additional persons to add to an appointment, then moves to
 * the next booking step. OnAppearing fills the picker with the values 0 through the allowed
 * maximum, and its change handler stores the chosen value as text. Tapping next loads the
 * service's add-ons. If any exist, it pushes the add-on page; otherwise it pushes a purchase page
 * or the slot list, depending on NoSlotSelection. The constructor's ids, models and the stored
 * selection are passed on to that page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BaseXamarinApp.Common;
using BaseXamarinApp.Model;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using BaseXamarinApp.Business;

namespace BaseXamarinApp.Views.Appointment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AdditionalPersonPage : ContentPage
    {
        #region Declarations
        private readonly IAppointmentBusiness _appointmentBusiness;
        private readonly ICartBusiness _cartBusiness;
        /// <summary>
        /// Limits shown on this page. OnAppearing walks every entry, so with several entries the
        /// last one sets the labels and picker.
        /// </summary>
        private List<MaximumallowedpersonsModel> _maximumallowedpersonsModel;


        List<int> maxAllowed;
        private string _serviceId;
        private string _providerId;
        private string _locationId;
        private AppointmentItemModel _selectedAppoinmentItemModel;
        /// <summary>
        /// Text of the picked count, such as "2", taken from the picker's items and passed to the
        /// next page.
        /// </summary>
        private string _maxallowSelected;
        private string _timeZoneId;
        #endregion

        #region Constructor
        public AdditionalPersonPage(IAppointmentBusiness appointmentBusiness,
            ICartBusiness cartBusiness,
            List<MaximumallowedpersonsModel> maximumallowedpersonsModels,
            string serviceId,
            string locationId,
            string timeZoneId,
            string providerId,
            AppointmentItemModel serviceSelectedItem)
        {
            _appointmentBusiness = appointmentBusiness;
            _cartBusiness = cartBusiness;
            _maximumallowedpersonsModel = maximumallowedpersonsModels;
            _serviceId = serviceId;
            _providerId = providerId;
            _locationId = locationId;
            _timeZoneId = timeZoneId;
            _selectedAppoinmentItemModel = serviceSelectedItem;
            InitializeComponent();            
        }
        #endregion

        #region Custom Methods

        protected override void OnAppearing()
        {
            try
            {
                foreach (var items in _maximumallowedpersonsModel)
                {
                    lblAdditionalPerson.Text = items.AdditionalCustomerOnlineText.ToUpper();
                    lblMaxAllowed.Text = "(MAX ALLOWED: " + items.MaxPersonsAllowed.ToString() + ")";

                    // A maximum of 3 gives the list [0, 1, 2, 3]: the leading 0 means no
                    // additional persons.
                    int maxallowRange = Convert.ToInt32(items.MaxPersonsAllowed);
                    // A new list is built for each entry, so values from earlier entries are
                    // discarded.
                    maxAllowed = new List<int>();
                    maxAllowed.Add(0);
                    for (int i = 0; i < maxallowRange; i++)
                    {
                        maxAllowed.Add(i + 1);
                    }
                    maxallowedList.ItemsSource = maxAllowed.ToList();
                    // Resetting to index 0 on every appearance means returning to this page starts
                    // again at zero additional persons.
                    maxallowedList.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                // Failures are swallowed, which can leave the labels and picker partly filled.
                var err = ex.Message;
            }

        }
        /// <summary>
        /// async void, started without awaiting from the tap handler. Its own catch is therefore
        /// the only place its errors are handled, and they are shown to the user as an alert.
        /// </summary>
        private async void getServiceAddons()
        {
            try
            {
                // Query fragment that restricts the add-on lookup to the current service.
                string unitCode = "&serviceId=" + _serviceId.ToString();
                // A missing CustomerName or apiKey entry in Application properties throws here,
                // and the error ends up in the alert.
                var addonList = await _appointmentBusiness.GetAppointmentAddOnList(Application.Current.Properties["CustomerName"].ToString(), Application.Current.Properties["apiKey"].ToString(), unitCode);
                
                if (addonList.Count() > 0)
                {
                    await Navigation.PushAsync(new AppointmentAddOnListPage(App.Resolve<BaseXamarinApp.Business.IAppointmentBusiness>(), App.Resolve<BaseXamarinApp.Business.ICartBusiness>(), addonList, _locationId,_timeZoneId, _providerId, _selectedAppoinmentItemModel, _maximumallowedpersonsModel, _maxallowSelected));
                }
                else
                {
                    // Services without slot selection skip the slot list and go straight to the
                    // purchase page, with null for its last two arguments.
                    if (_selectedAppoinmentItemModel.NoSlotSelection == true)
                        await Navigation.PushAsync(new Appointmentpurchasenumber(App.Resolve<BaseXamarinApp.Business.IAppointmentBusiness>(), App.Resolve<BaseXamarinApp.Business.ICartBusiness>(), _selectedAppoinmentItemModel, null, null));
                    else
                        await Navigation.PushAsync(new AppointmentSlotListNewPage(App.Resolve<BaseXamarinApp.Business.IAppointmentBusiness>(), App.Resolve<BaseXamarinApp.Business.ICartBusiness>(), _serviceId, _locationId, _timeZoneId, _providerId, _selectedAppoinmentItemModel, null, _maximumallowedpersonsModel, _maxallowSelected));
                }
            }
            catch (Exception ex)
            {
                var err = ex.Message;
                await DisplayAlert("Error", err, "OK");
            }
        }
        #endregion

        #region Event Handlers
        private void TapGestureRecognizernext_TappedNext(object sender, EventArgs e)
        {
            try
            {
                // Not awaited, so this try only catches exceptions thrown before the method's
                // first await.
                getServiceAddons();
            }
            catch (Exception ex)
            {
                var err = ex.Message;
            }
        }
        #endregion

        #region Events
        private void maxallowed_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (maxallowedList.SelectedIndex != -1)
                {
                    // Items holds the picker entries as strings, so the selected value is read
                    // back as text.
                    string maxallowitems = maxallowedList.Items[maxallowedList.SelectedIndex];
                    _maxallowSelected = maxallowitems.ToString();
                }
            }
            catch (Exception ex)
            {
                var err = ex.Message;
            }
        }
        #endregion
    }
}
