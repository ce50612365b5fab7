/*
 * Shows a review of the chosen appointment before booking. The constructor stores the injected
 * business services, the selected service, the optional max-persons choice and the purchase
 * quantity, reads the provider id, and publishes the page in a static field. OnAppearing fills the
 * labels from static instances of earlier pages in the booking flow, taking one branch for the new
 * booking process and another for the older slot or quantity flow. It also starts loading the
 * customer's addresses without waiting for them. Exceptions in the constructor's image step and in
 * OnAppearing are caught and discarded, so a failed read leaves the labels after it unset.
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
    public partial class AppointmentReviewPage : ContentPage
    {
        private readonly ICartBusiness _cartBusiness;
        bool _userTapped;
        public string _providerId;
        List<MaximumallowedpersonsModel> _maximumallowedpersonsModel;
        string _maxallowSelected;
        int _appointmentsPurchase;
        AppointmentItemModel _selectedAppoinmentItemModel;
        private readonly IAddressBusiness _addressBusiness;
        internal List<DisplayAddressDetailsModel> _addressDetailsModelList;
        /// <summary>
        /// Holds the most recently constructed instance; it is assigned in the constructor after
        /// InitializeComponent.
        /// </summary>
        internal static AppointmentReviewPage objAppointmentReviewPage;

        readonly IAppointmentBusiness _appointmentBusiness;
        private DateTime SlotNameInput;
        private ItemFormsAgreementsModel _appointmentFormsAgreementsModel;

        public AppointmentReviewPage(IAppointmentBusiness appointmentBusiness, ICartBusiness cartBusiness, IAddressBusiness addressBusiness, AppointmentItemModel serviceSelectedItem = null, List<MaximumallowedpersonsModel> maximumallowedpersonsModels = null, string maxallowSelected = null, string appointmentsPurchase = null)
        {

            _appointmentBusiness = appointmentBusiness;
            _cartBusiness = cartBusiness;
            // This read sits outside any try block, so a missing "ProviderId" property makes
            // construction fail.
            _providerId = Application.Current.Properties["ProviderId"].ToString();
            _addressBusiness = addressBusiness;
            _selectedAppoinmentItemModel = serviceSelectedItem;

            // The selected max-persons value is stored only together with the list; without the
            // list both fields stay null.
            if (maximumallowedpersonsModels != null)
            {
                _maximumallowedpersonsModel = maximumallowedpersonsModels;
                _maxallowSelected = maxallowSelected;
            }

            if (appointmentsPurchase != null)
            {
                // A non-numeric string makes int.Parse throw, for example "2" gives 2; when no
                // value is passed the field stays 0.
                _appointmentsPurchase = int.Parse(appointmentsPurchase);
            }

            InitializeComponent();

            objAppointmentReviewPage = this;

            try
            {
                if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
                {
                    bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
                }
            }
            catch (Exception ex)
            {
                var source = ex.Message;
            }
        }

        protected override void OnAppearing()
        {
            try
            {
                // The call is async void and is not awaited, so the rest of OnAppearing runs while
                // the address list may still be null or hold the previous result.
                GetAddressListData();

                formsAgreementsBind();

                imgService.Source = AppointmentListPage.objAppointmentListPage.imageSourceForViewPage.ToString();
                lblServiceName.Text = AppointmentListPage.objAppointmentListPage.serviceName.ToString();
                lblDescription.Text = AppointmentListPage.objAppointmentListPage.description.ToString();
                lblDescription.IsVisible = !string.IsNullOrEmpty(AppointmentListPage.objAppointmentListPage.description);
                lblDuration.Text = AppointmentListPage.objAppointmentListPage.serviceDuration.ToString() + " Mins";

                // A 200-character description is cut to three lines with a trailing ellipsis and
                // the "more" label is shown; 140 characters or fewer shows in full.
                if (AppointmentListPage.objAppointmentListPage.description.Length > 140)
                {
                    lblDescription.LineBreakMode = LineBreakMode.TailTruncation;
                    lblDescription.MaxLines = 3;
                    lblmore.IsVisible = true;
                }
                else
                {
                    lblmore.IsVisible = false;
                }

                // In the new booking process the resource row is hidden and the slot time comes
                // from the provider slots page; if that page has no instance the labels are left
                // as they are.
                if (_selectedAppoinmentItemModel.NewBookingProcess)
                {
                    if (AppointmentProviderSlotsListPage.objAppointmentProviderSlotsListPage != null)
                    {
                        slResourceVisible.IsVisible = false;
                        lblSlots.Text = AppointmentProviderSlotsListPage.objAppointmentProviderSlotsListPage.slotTime.ToString();
                    }
                }
                else
                {
                    slResourceVisible.IsVisible = true;
                    // With no slot list page instance the booking is quantity based, so the slot
                    // caption becomes "Qty" and shows the purchase count.
                    if (AppointmentSlotListNewPage.objAppointmentSlotListNewPage == null)
                    {
                        lblResource.Text = AppointmentProviderListPage.objAppointmentProviderListPage.providerName.ToString();
                        txtSlots.Text = "Qty";
                        lblSlots.Text = _appointmentsPurchase.ToString();
                    }
                    else
                    {
                        // Falls back to the provider name when the resource name is null or empty.
                        lblResource.Text = string.IsNullOrEmpty(AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceName?.ToString()) ? AppointmentProviderListPage.objAppointmentProviderListPage.providerName.ToString() : AppointmentSlotListNewPage.objAppointmentSlotListNewPage.resourceName.ToString();
                        lblSlots.Text = AppointmentSlotListNewPage.objAppointmentSlotListNewPage.slotTime.ToString();
                    }

                }
                lblLocation.Text = AppointmentListItemPage.objAppointmentListItemPage.locationName.ToString();
                // Only these two exact strings hide the price; any other text, such as "0.00",
                // shows the row.
                if (AppointmentListPage.objAppointmentListPage.serviceCost == "    " || AppointmentListPage.objAppointmentListPage.serviceCost == "0")
                {
                    slPriceVisible.IsVisible = false;
                }
                else
                {
                    slPriceVisible.IsVisible = true;
                    // The price shown comes from the list item page's _cost, not from serviceCost;
                    // a _cost of 25 gives "$25 per slot".
                    lblPrice.Text = '$' + AppointmentListItemPage.objAppointmentListItemPage._cost.ToString() + " per slot";

                }
            }
            catch (Exception ex)
            {

                var message = ex.Message;
            }
        }

        async void GetAddressListData()
        {
            try
            {
                // The customer id is passed as a query fragment; because the await is inside the
                // try, a failed request is caught here and leaves the list unchanged.
                _addressDetailsModelList = (await _addressBusiness.GetAddressListByCustomerId(Application.Current.Properties["CustomerName"].ToString(), Application.Current.Properties["apiKey"].ToString(), "&customerId=" + Application.Current.Properties["customerId"].ToString())).ToList();
            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }
        }

    }
}
