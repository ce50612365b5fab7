/*
 * Shows a cart confirmation whose message is built from the item type, and lets the user either
 * continue shopping or check out. Each button handler records the choice in public flags and then
 * closes the popup through PopupNavigation. Closing triggers OnDisappearing, which raises
 * CallbackEvent with the done flag, so subscribers can then read which choice flag is set.
 */
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.PopUp
{       
    /// <summary>
    /// Popup shown after an item has been added to the cart.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckoutsuccessPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Stays false unless one of the button handlers ran, so a callback value of false means
        /// the popup closed without a choice.
        /// </summary>
        public bool _isPopupDone = false;
        public bool _isContinueShopping = false;
        public bool _isCheckOut = false;
        /// <summary>
        /// Blocks a second tap from starting another PopAsync while the first is still awaited.
        /// </summary>
        private bool _userTapped = false;       
        /// <summary>
        /// Class Constructor
        /// </summary>
        public CheckoutsuccessPopup(string itemType, string itemName)
        {
            InitializeComponent();
            lbldetails.Text = "Your "+itemType+" has been added to cart";
        }

        /// <summary>
        /// For Popup Dismiss Callback event.
        /// </summary>
        public event EventHandler<bool> CallbackEvent;
        /// <summary>
        /// Runs on every disappearance, including ones not caused by the buttons.
        /// </summary>
        protected override void OnDisappearing()
        {
            // Invoking our callback event
            CallbackEvent?.Invoke(this, _isPopupDone);           
        }
        private async void ContinueShopping_Clicked(object sender, EventArgs e)
        {
            if (_userTapped)
            {
                return;
            }
            _userTapped = true;
            // The flags are set before PopAsync so they are already in place when OnDisappearing
            // fires during the pop.
            _isPopupDone = true;
            _isContinueShopping = true;
            await PopupNavigation.Instance.PopAsync(true);
            // Cleared only after the pop completes, so taps during the close animation are
            // ignored.
            _userTapped = false;
        }
        private async void Checkout_Clicked(object sender, EventArgs e)
        {
            if (_userTapped)
            {
                return;
            }
            _userTapped = true;
            _isPopupDone = true;
            _isCheckOut = true;
            await PopupNavigation.Instance.PopAsync(true);
            _userTapped = false;
        }
    }
}
