/*
 * Shows a welcome popup with the customer's name and cart count, and reports on close whether
 * checkout was chosen. Both buttons close the page, but only checkout sets the flag first, so
 * OnDisappearing passes true for checkout and false otherwise.
 */
using System;
using BaseXamarinApp.Model;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.PopUp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CartInfoDisplayPopup : PopupPage
    {
        public bool _isPopupDone;

        public event EventHandler<bool> CallbackEvent;

        public CartInfoDisplayPopup(string customerName, string cartCount, CartModel cartModel = null)
        {
            InitializeComponent();
            lblwelcome.Text = "WELCOME " + customerName.ToUpper() + "!";
            // A count of "0" drops the parentheses; "3" gives "YOUR CART(3) IS WAITING ".
            cartMsg.Text = "YOUR CART" + (cartCount != "0" ? "(" + cartCount + ")" : "") + " IS WAITING ";
        }

        protected override void OnDisappearing()
        {
            CallbackEvent?.Invoke(this, _isPopupDone);
        }

        private async void ClosesButton_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync(true);
        }

        private async void Checkout_Clicked(object sender, EventArgs e)
        {
            // Set before popping so the flag is already true when OnDisappearing runs.
            _isPopupDone = true;
            await PopupNavigation.Instance.PopAsync(true);
        }
    }
}
