/*
 * Shows the chosen appointment service's slot-selection text and a number field; the button opens
 * a review page carrying the service item, the optional person-limit list and its selected value,
 * and the typed number. On construction the page stores itself in a static field and clears the
 * slot list page's static reference.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using BaseXamarinApp.Model;
using System.Collections.Generic;
using BaseXamarinApp.Common;
using BaseXamarinApp.Business;
using Unity;

namespace BaseXamarinApp.Views.Appointment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Appointmentpurchasenumber : ContentPage
    {
        private readonly IAppointmentBusiness _appointmentBusiness;
        private readonly ICartBusiness _cartBusiness;
        private AppointmentItemModel _selectedAppoinmentItemModel;
        internal int _serviceId;
        internal static Appointmentpurchasenumber objAppointmentpurchasenumber;

        private List<MaximumallowedpersonsModel> _maximumallowedpersonsModel;
        private int _maxallowSelected;

        public Appointmentpurchasenumber(IAppointmentBusiness appointmentBusiness, ICartBusiness cartBusiness, AppointmentItemModel serviceSelectedItem, List<MaximumallowedpersonsModel> maximumallowedpersonsModels=null, string maxallowSelected=null)
        {
            _appointmentBusiness = appointmentBusiness;
            _selectedAppoinmentItemModel = serviceSelectedItem;
            _cartBusiness = cartBusiness;
            _serviceId = serviceSelectedItem.Id;
            if (maximumallowedpersonsModels != null)
            {
                _maximumallowedpersonsModel = maximumallowedpersonsModels;
                // Throws if a list is given without a numeric string; "3" becomes 3. With no list,
                // this stays 0, so the review page receives "0".
                _maxallowSelected = int.Parse(maxallowSelected);
            }
            // Must run before bgImage and lblNoOfAppointments are touched, since the XAML creates
            // them.
            InitializeComponent();
            objAppointmentpurchasenumber = this;

            // The background is changed only when an image source was stored in application
            // properties.
            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
            }


            lblNoOfAppointments.Text = _selectedAppoinmentItemModel.NoSlotSelectionText.ToString();
            AppointmentSlotListNewPage.objAppointmentSlotListNewPage = null;
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            // Any navigation error is caught and ignored, leaving the user on this page.
            try
            {
                // The business services are resolved from the container again rather than reused
                // from the fields, and the typed text is passed as entered.
                await Navigation.PushAsync(new AppointmentReviewPage(App.Resolve<IAppointmentBusiness>(), App.Resolve<ICartBusiness>() , App.Resolve<IAddressBusiness>(), _selectedAppoinmentItemModel, _maximumallowedpersonsModel, _maxallowSelected.ToString(), txtpurchasenumber.Text));
            }
            catch (Exception ex)
            {
            }
        }
    }
}
