/*
 * Dashboard navigation handlers: each tap or click pushes a new page, resolving its business
 * services through App.Resolve at that moment. The booking handler chooses its target from
 * _providerId and from whether a selected location is stored in the application properties. The
 * list handler routes on the lowercased name of the tapped tile. The page also keeps the hardware
 * back button from leaving it.
 */
using System;
using BaseXamarinApp.Views.Appointment;
using BaseXamarinApp.Views.MyAccount;
using BaseXamarinApp.Views.Notification;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Dashboard
{
    public partial class DashboardNewPage : ContentPage
    {
        /// <summary>
        /// With that one _providerId value, the appointment list opens if a location is stored,
        /// otherwise the location picker opens with false. Any other provider goes to the feature
        /// list.
        /// </summary>
        public async void booking_Clicked(object sender, EventArgs e)
        {

            if (_providerId == "2669")
            {
                if (Application.Current.Properties.ContainsKey("SelectedLocationId"))
                {

                    await Navigation.PushAsync(new AppointmentListPage(App.Resolve<Business.IAppointmentBusiness>(), App.Resolve<Business.ICartBusiness>()));
                }
                else
                {
                    await Navigation.PushAsync(new SelectOrChangeLocationPage(App.Resolve<Business.IAddressBusiness>(), false));
                }
            }
            else
            {

                await Navigation.PushAsync(new FeatureListPage(App.Resolve<Business.IFeatureListBusiness>(), App.Resolve<Business.ICartBusiness>(), false));

            }
        }

        private async void TapGestureRecognizerList_Tapped(object sender, EventArgs e)
        {
            // Each tile row holds two boxes, and IsRightBox says which half was tapped: the right
            // box routes by Item2Name, the left by Name. Lowercasing lets "Barcode" match
            // "barcode", and a name matching no case does nothing.
            var item = (sender as Frame).BindingContext as Model.DashboardLeftRightItemModel;
            var type = string.Empty;
            if (item.IsRightBox)
                type = item.Item2Name.ToLower();
            else
                type = item.Name.ToLower();

            switch (type)
            {
                case "barcode":
                    // The barcode page opens only when the loaded barcode has both an id number
                    // and a URL, otherwise the tap is ignored. The page itself receives the whole
                    // family barcode list.
                    if (!string.IsNullOrEmpty(_dashboardMembershipBarCodeModel.idNumber) && !string.IsNullOrEmpty(_dashboardMembershipBarCodeModel.barcodeUrl))
                        await Navigation.PushAsync(new PopUp.BarcodeImagPage(_customerFamilyMembershipBarcodeModelList));
                    break;
                case "announcements":
                    await Navigation.PushAsync(new ReceiveNotificationPage(App.Resolve<Business.IChatBusiness>(), null, false));
                    break;
                case "contactandhours":
                    await Navigation.PushAsync(new ContactandHoursPage(App.Resolve<Business.IAddressBusiness>(), true, true));
                    break;
                // This is the same page as upcomingschedules, differing only in the boolean third
                // argument.
                case "membershipinfo":
                    await Navigation.PushAsync(new MyPurchaseNewPage(App.Resolve<Business.IFeatureListBusiness>(), App.Resolve<Business.IMyAccountBusiness>(), true));
                    break;
                case "upcomingschedules":
                    await Navigation.PushAsync(new MyPurchaseNewPage(App.Resolve<Business.IFeatureListBusiness>(), App.Resolve<Business.IMyAccountBusiness>(), false));
                    break;
                case "updatecard":
                    await Navigation.PushAsync(new Views.MyAccount.ManageCreditCardPage(App.Resolve<Business.IPaymentBusiness>()));
                    break;
                case "formsagreements":
                    await Navigation.PushAsync(new CustomerFromsNotesPage(App.Resolve<Business.IMyAccountBusiness>()));
                    break;
                case "outstandingbalance":
                    await Navigation.PushAsync(new OutstandingBalancePage(App.Resolve<Business.IMyAccountBusiness>(), App.Resolve<Business.IPaymentBusiness>()));
                    break;
                case "pendingforms":
                    await Navigation.PushAsync(new PendingFormsAgreements(App.Resolve<Business.IDashboardBusiness>()));
                    break;
            }

        }

        public async void TapGestureRecognizerMember_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Views.MyAccount.MyPurchaseNewPage(App.Resolve<Business.IFeatureListBusiness>(), App.Resolve<Business.IMyAccountBusiness>(), true));
        }

        /// <summary>
        /// Returning true marks the back press as handled, so the hardware back button never pops
        /// the dashboard.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }
        private async void TapGestureRecognizerSelectLocation_Tapped(object sender, EventArgs e)
        {
             // The booking flow opens this picker with false; this tap passes true.
             await Navigation.PushAsync(new SelectOrChangeLocationPage(App.Resolve<Business.IAddressBusiness>(),true));

            
        }
    }
}
