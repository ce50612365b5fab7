/*
 * Shows one appointment package's name, total quantity, booked and available counts in a popup and
 * lets the user choose whether to redeem it. The constructor fills the labels and ids. Each choice
 * button records the choice in public fields, sets the done flag and closes the popup. Any close
 * raises CallbackEvent from OnDisappearing with that flag, so a listener can tell a choice from a
 * plain close and then read the fields.
 */
using BaseXamarinApp.Model;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Appointment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PackagesListPopupView
    {
        public IEnumerable<AppointmentPackagesItemModel> _AppointmentPackagesSelectedItem;
        public event EventHandler<bool> CallbackEvent;
        /// <summary>
        /// Stays false when the popup is closed with the close button, so the callback reports that
        /// no choice was made.
        /// </summary>
        public bool _isPopupDone = false;
        public string dontReedem;
        public string packageReedem;
        public string packageEnrollmentId;
        public string packageItemId;
        internal static PackagesListPopupView objPackagesListPopupView;

        /// <summary>
        /// PackagesListPopupView View Constructor.
        /// </summary>
        public PackagesListPopupView(IEnumerable<AppointmentPackagesItemModel> packagesListPopupView)
        {
            try
            {
                _AppointmentPackagesSelectedItem = packagesListPopupView;
                InitializeComponent();

                // The static field keeps the latest instance reachable.
                objPackagesListPopupView = this;

                // Each pass overwrites the labels and ids, so with several items they end up
                // holding the last item's values. With no items they stay as InitializeComponent
                // left them.
                foreach (AppointmentPackagesItemModel model in _AppointmentPackagesSelectedItem)
                {
                    lblPackage.Text = model.PackageName;
                    lblQuantity.Text = model.QuantityTotal;
                    lblUsed.Text = model.Booked;
                    lblAvailable.Text = model.Available;

                    packageEnrollmentId = model.PackageEnrollmentId;
                    packageItemId = model.PackageItemId;
                }

            }
            catch (Exception ex)
            {
                string exMessage = ex.Message;
            }
        }

        /// <summary>
        /// To invoke popup callback event when popup closed
        /// </summary>
        protected override void OnDisappearing()
        {
            // Raised on every disappearance, including closes by the close button, where the flag
            // is still false.
            CallbackEvent?.Invoke(this, _isPopupDone);
        }

        /// <summary>
        /// Close image tap event handler
        /// </summary>
        private void CloseButton_Clicked(object sender, EventArgs e)
        {
            PopupNavigation.Instance.PopAsync();
        }

        private async void DontRedeem_Clicked(object sender, EventArgs e)
        {
            try
            {
                dontReedem = "DontReedem";
                _isPopupDone = true;
                await PopupNavigation.Instance.PopAsync();
            }
            catch (Exception ex)
            {
                string exMessage = ex.Message;
            }
        }

        private async void Register_Clicked(object sender, EventArgs e)
        {
            try
            {
                dontReedem = "Reedem";
                // Takes the name shown in the label, which is the last item's package name.
                packageReedem = lblPackage.Text.ToString();

                _isPopupDone = true;
                await PopupNavigation.Instance.PopAsync();
            }
            catch (Exception ex)
            {
                string exMessage = ex.Message;
            }
        }
    }
}
