/*
 * Shows a popup that asks for a code, titles it by a numeric type, and reports through
 * CallbackEvent whether a code was accepted. Apply checks the entry, stores its text and sets the
 * success flag before closing the page; the close button closes it without setting the flag.
 * Either way, disappearing raises the event with that flag, and listeners read _code from the
 * page.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.PopUp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PramotionalPopup : PopupPage
    {
        public string _code;
        public int _type;
        /// <summary>
        /// Stays false unless Apply accepts a code, so dismissing the popup reports false.
        /// </summary>
        public bool _isPopupDone;
        public event EventHandler<bool> CallbackEvent;

        public PramotionalPopup(int type = 0)
        {
            _type = type;
            _code = string.Empty;
            InitializeComponent();

            // Any value other than 1–4 falls back to "Code".
            if (_type == 1)
            {
                titleMsg.Text = "Promotional Code";
            }
            else if (_type == 2)
            {
                titleMsg.Text = "Groupon Code";
            }
            else if (_type == 3)
            {
                titleMsg.Text = "Gift Card Code";
            }
            else if (_type == 4)
            {
                titleMsg.Text = "Referral Code";
            }
            else
            {
                titleMsg.Text = "Code";
            }
        }

        protected override void OnDisappearing()
        {
            // Fires on every disappearance, including the close button, so handlers should check
            // the flag before using _code.
            this.CallbackEvent?.Invoke(this, this._isPopupDone);
        }

        async void ClosesButton_Clicked(System.Object sender, System.EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync(true);
        }

        async void Apply_Clicked(System.Object sender, System.EventArgs e)
        {
            // Null or empty text keeps the popup open with a message, but whitespace-only text is
            // accepted.
            if (string.IsNullOrEmpty(entryCode.Text))
            {
                valdiationMsg.Text = "Please Enter Code";
            }
            else
            {
                valdiationMsg.Text = "";
                // The flag and code are set before popping, so they are already in place when
                // OnDisappearing raises the event.
                this._isPopupDone = true;
                _code = entryCode.Text;
                await PopupNavigation.Instance.PopAsync(true);

            }
        }
    }
}
