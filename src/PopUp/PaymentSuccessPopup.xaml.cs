/*
 * Shows a payment-success popup with an invoice or transaction number, and reports on closing
 * whether the user pressed Continue. Show pushes it onto the popup stack, and either button pops
 * it. OnDisappearing then raises CallbackEvent with _isPopupDone, which only the Continue handler
 * sets to true.
 */
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace BaseXamarinApp.Views.PopUp
{
    [XamlCompilationAttribute(XamlCompilationOptions.Compile)]
    public partial class PaymentSuccessPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        public bool _isPopupDone;
        public bool _isCancel;
        public bool _isOk;
        TaskCompletionSource<bool> _tcs;

        public PaymentSuccessPopup(string invoicenumber = "10221054", bool isOutstandingbalance = false)
        {
            InitializeComponent();
            txnId.Text = invoicenumber.ToString();
            // The flag only picks the label wording; txnId shows the given number either way.
            if (isOutstandingbalance)
            {
                invoiceortransactionmsg.Text = "Your invoice number details ";
            }
            else
            {
                invoiceortransactionmsg.Text = "Your transaction id is ";
            }
        }
        public event EventHandler<bool> CallbackEvent;

        protected override void OnDisappearing()
        {
            CallbackEvent?.Invoke(this, _isPopupDone);
        }

        async void ClosesButton_Clicked(System.Object sender, System.EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();
        }
        public async void Show()
        {
            await Navigation.PushPopupAsync(this);
        }

        async void btnContinue_Clicked(System.Object sender, System.EventArgs e)
        {
            // Set before PopAsync, because popping triggers OnDisappearing, which reads this flag
            // for the callback.
            _isPopupDone = true;
            await PopupNavigation.Instance.PopAsync();

        }
    }
}
