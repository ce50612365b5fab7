/*
 * Asks for an access code before the caller may go on with a selected appointment. Register
 * compares the entered text with the appointment's code. On a match it sets a done flag and closes
 * the popup. Otherwise it shows a validation message. Whenever the popup disappears, including
 * through the close button, the subscriber learns whether the code matched.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms.Xaml;
using Models = BaseXamarinApp.Model;

namespace BaseXamarinApp.Views.Appointment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServicePopupView : PopupPage
    {
        public Models.AppointmentItemModel _AppointmentSelectedItem;
        public event EventHandler<bool> CallbackEvent;

        /// <summary>
        /// Stays false unless Register sees a matching code, so closing any other way reports
        /// false.
        /// </summary>
        public bool _isPopupDone = false;

        public ServicePopupView(Models.AppointmentItemModel appointmentItem)
        {
            _AppointmentSelectedItem = appointmentItem;
            InitializeComponent();
            entryAccessCode.Focus();
        }

        protected override void OnDisappearing()
        {
            // Fires on every disappearance, so subscribers must check the bool rather than assume
            // success.
            CallbackEvent?.Invoke(this, _isPopupDone);
        }

        private void CloseButton_Clicked(object sender, EventArgs e)
        {
            PopupNavigation.Instance.PopAsync();
        }

        private async void Register_Clicked(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(entryAccessCode.Text))
            {
                valdiationMsg.Text = "Please enter access code";
                valdiationMsg.IsVisible = true;
            }
            else if (_AppointmentSelectedItem.AccessCode.ToString() == entryAccessCode.Text.ToString())
            {
                // Reached only on exact string equality, e.g. a code whose string form is "1234"
                // matches "1234" but not " 1234".
                valdiationMsg.IsVisible = false;
                _isPopupDone = true;
                await PopupNavigation.Instance.PopAsync();
            }
            else
            {
                valdiationMsg.Text = "Incorrect access code";
                valdiationMsg.IsVisible = true;
            }
        }

        private void entryAccessCode_Focused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
            // Clears only the message text; IsVisible keeps its previous value.
            valdiationMsg.Text = "";
        }
    }
}
