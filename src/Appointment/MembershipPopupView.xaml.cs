/*
 * Shows a popup saying a service needs a membership, then reports on close whether the membership
 * button was chosen. The message comes from the caller, or else from one of two fixed texts picked
 * by the stored provider id, which also sets the button's visibility. Every button pops the popup,
 * and OnDisappearing passes the flag to event subscribers.
 */
using Rg.Plugins.Popup.Pages;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Appointment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MembershipPopupView : PopupPage
    {
        /// <summary>
        /// Stays false unless the membership button was tapped; read when the page disappears.
        /// </summary>
        public bool _isPopupDone;
        public MembershipPopupView(string alertMessage = null)
        {
            InitializeComponent();
            // A caller-supplied message skips the provider check and leaves the membership
            // button's visibility untouched.
            if(alertMessage != null)
            {
                lblalertMessage.Text = alertMessage;
                
            }
            else
            {
                //this is for restricting customers of provider 2126
                if (Application.Current.Properties["ProviderId"].ToString() == "2126")
                {
                    lblalertMessage.Text = "This Service is restricted: Only customers having memberships. Please contact(Northfield Sports Club) to purchase a membership.";
                    btnMemberShip.IsVisible = false;
                }
                else
                {
                    lblalertMessage.Text = "This Service is restricted only for the members having memberships. Please purchase the membership.";
                    btnMemberShip.IsVisible = true;
                }
            }
           
        }

        public event EventHandler<bool> MemberShipCallbackEvent;
        protected override void OnDisappearing()
        {
            MemberShipCallbackEvent?.Invoke(this, _isPopupDone);
        }
        private void CloseButton_Clicked(object sender, EventArgs e)
        {
            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }
        void Register_Clicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
            }
            catch (Exception ex)
            {

            }
        }
        void Membership_Clicked(System.Object sender, System.EventArgs e)
        {
            // Set before popping so that OnDisappearing reports true to subscribers.
            _isPopupDone = true;
            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }
    }
}
