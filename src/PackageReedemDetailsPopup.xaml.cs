/*
 * Shows a package's name, total quantity, booked count and available count in a popup and records
 * the user's redeem choice. Each button pops the popup; on disappearing, CallbackEvent reports
 * whether a choice was made, and _procceedToReedem tells which.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PackageReedemDetailsPopup : PopupPage
    {
        /// <summary>
        /// Stays false when the close button is used, so the callback then reports no decision.
        /// </summary>
        public bool _isPopupDone = false;
        public bool _procceedToReedem = false;
        public Model.ClassPackagesModel _packageModel;
        public PackageReedemDetailsPopup(Model.ClassPackagesModel packageModel)
        {
            _packageModel = packageModel;

            // Must run before the labels are filled, since it creates the named label controls.
            InitializeComponent();

            lblPackage.Text = _packageModel.PackageName;
            lblQuantity.Text = _packageModel.QuantityTotal.ToString();
            lblUsed.Text = _packageModel.Booked.ToString();
            lblAvailable.Text = _packageModel.Available.ToString();
        }

        public event EventHandler<bool> CallbackEvent;

        protected override void OnDisappearing()
        {
            CallbackEvent?.Invoke(this, _isPopupDone);
        }

        private void CloseButton_Clicked(object sender, EventArgs e)
        {
            PopupNavigation.Instance.PopAsync();
        }

        void DontRedeem_Clicked(object sender, System.EventArgs e) 
        {
            // Flags are set before PopAsync so they are already in place when OnDisappearing
            // raises the event.
            _isPopupDone = true;
            _procceedToReedem = false;

            PopupNavigation.Instance.PopAsync();
        }

        void Redeem_Clicked(object sender, System.EventArgs e) 
        {
            _isPopupDone = true;
            _procceedToReedem = true;

            PopupNavigation.Instance.PopAsync();
        }
    }
}
