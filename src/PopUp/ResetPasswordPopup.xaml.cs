/*
 * Asks for an email, checks it locally, then sends it to the login business service and shows the
 * message that comes back. The constructor fills the field from the customer name, Show opens the
 * popup, and the close and login buttons both close it. Submit trims the entry and stops with a
 * message if it is empty or fails ValidateEmail. Otherwise it awaits FotgotPassword, and a success
 * reply disables the submit button.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Common;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using Unity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace BaseXamarinApp.Views.PopUp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgotPasswordPopup : PopupPage
    {
        /// <summary>
        /// Set on every submit tap, before any validation runs.
        /// </summary>
        public bool _isPopupDone = false;
        private readonly ILoginBusiness _loginBusiness;
        public ForgotPasswordPopup(ILoginBusiness loginBusiness, string customerName)
        {
            _loginBusiness = loginBusiness;
            InitializeComponent();
            // A null or empty name gives an empty field; any other name has its surrounding spaces
            // removed.
            username.Text = string.IsNullOrEmpty(customerName) ? "" : customerName.Trim();
        }
        private void CloseButton_Clicked(object sender, EventArgs e)
        {
            PopupNavigation.Instance.PopAsync(true);
        }

        private void username_Focused(object sender, FocusEventArgs e)
        {
            // Clears the old message on focus but leaves IsVisible as it was.
            valdiationMsg.Text = "";
        }

        private async void btnSubmit_Clicked(object sender, EventArgs e)
        {
            _isPopupDone = true;
            if (!string.IsNullOrEmpty(username.Text))
            {
                username.Text = !string.IsNullOrEmpty(username.Text) ? username.Text.Trim() : "";
                if (!username.Text.Trim().ValidateEmail())
                {
                    valdiationMsg.Text = "Invalid email address or email address not in the system.";
                    valdiationMsg.IsVisible = true;
                    return;
                }
                var fpMsg = await _loginBusiness.FotgotPassword(username.Text.Trim());
                valdiationMsg.Text = string.IsNullOrEmpty(fpMsg) ? "" : fpMsg;
                valdiationMsg.IsVisible = !string.IsNullOrEmpty(fpMsg);
                // The reply is lower-cased first, so only that success text, in any casing,
                // disables the button; a null reply leaves it enabled.
                btnSubmit.IsEnabled = fpMsg?.ToLower() != "please check your email for your new password";
                object colorObject;
                // The colour is applied only when the button has just been disabled.
                Xamarin.Forms.Application.Current.Resources.TryGetValue("DisabledButtonColor", out colorObject);
                if (!btnSubmit.IsEnabled)
                {
                    btnSubmit.BackgroundColor = (Xamarin.Forms.Color)colorObject;
                }
            }
            else
            {
                valdiationMsg.Text = "Enter valid email address.";
                valdiationMsg.IsVisible = true;
                return;
            }
        }
        /// <summary>
        /// async void, so callers cannot await the popup appearing.
        /// </summary>
        public async void Show()
        {
            await Navigation.PushPopupAsync(this);
            return;
        }

        private void btnLogin_Clicked(object sender, EventArgs e)
        {
            try
            {
                PopupNavigation.Instance.PopAsync(true) ;
                return;
            }
            catch (Exception ex)
            {
                var exceptionMessage = ex.Message;
            }
        }
    }
}
