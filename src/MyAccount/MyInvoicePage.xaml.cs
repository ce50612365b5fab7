/*
 * Code-behind for an invoice page where the user filters invoices, selects them all or none, and
 * pays the selected total. The picker handler stores the chosen filter text and reloads the list.
 * The tap handlers flip IsSelected on every invoice in _customerInvoicesModelList, then recompute
 * the shown pay amount and the comma-joined invoice numbers in _invoiceList. pay_Clicked builds a
 * CheckoutDetailsModel from the selected invoices and opens PaymentPage. CheckOutNow turns such a
 * model into an outstanding-payment JSON request, sends it through _paymentBusiness, and on
 * success shows a popup whose callback re-enables frmPay.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using BaseXamarinApp.Views.PopUp;
using Newtonsoft.Json;
using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.MyAccount
{
    public partial class MyInvoicePage : ContentPage
    {
        private void paidnonpaid_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when nothing is picked, and indexing Items with -1 would throw,
            // so no reload happens then.
            if (paidnonpaid.SelectedIndex != -1)
            {
                var Type = paidnonpaid.Items[paidnonpaid.SelectedIndex];
                // _typevalue is set before GetInvoiceList is called.
                _typevalue = Type;
                GetInvoiceList();
            }
        }
        private void TapGestureRecognizercheckAll_Tapped(object sender, EventArgs e)
        {
            // Select is lazy, so ToList is what forces the lambda to run and set IsSelected on
            // every item. Without it no selection would change. This handler clears every
            // selection.
            _customerInvoicesModelList.Select(w => w.IsSelected = false).ToList();
            unCheckAll.IsVisible = true;
            checkAll.IsVisible = false;
            // With nothing selected the sum is 0, so the label shows zero in the current culture's
            // currency format with two decimals.
            payAmount.Text = string.Format("{0:C2}", _customerInvoicesModelList.Where(w => w.IsSelected).Select(c => c.Amount).Sum());
            _invoiceList = string.Join(",", _customerInvoicesModelList.Where(w => w.IsSelected).Select(c => c.InvoiceNumber));
        }

        private void TapGestureRecognizerunCheckAll_Tapped(object sender, EventArgs e)
        {
            // Same forced evaluation as in the other tap handler, but here every invoice becomes
            // selected.
            _customerInvoicesModelList.Select(w => w.IsSelected = true).ToList();
            checkAll.IsVisible = true;
            unCheckAll.IsVisible = false;
            // For selected amounts 10.5 and 4.25 the sum is 14.75, which C2 formats in the current
            // culture, for example $14.75.
            payAmount.Text = string.Format("{0:C2}", _customerInvoicesModelList.Where(w => w.IsSelected).Select(c => c.Amount).Sum());
            // For invoice numbers A1 and A2 this yields "A1,A2". With no selected invoices it
            // yields an empty string.
            _invoiceList = string.Join(",", _customerInvoicesModelList.Where(w => w.IsSelected).Select(c => c.InvoiceNumber));
        }

        private async void pay_Clicked(object sender, EventArgs e)
        {
            // Disabling the frame blocks repeat taps while the handler runs. It is re-enabled at
            // the end whichever branch was taken.
            frmPay.IsEnabled = false;
            var checkoutDetailsModel = new CheckoutDetailsModel();
            checkoutDetailsModel.CartTotal = _customerInvoicesModelList.Where(w => w.IsSelected).Select(c => c.Amount).Sum();
            checkoutDetailsModel.OutStadningPaymentInvoicesList = string.Join(",", _customerInvoicesModelList.Where(w => w.IsSelected).Select(c => c.InvoiceNumber));
            _invoiceList = string.Join(",", _customerInvoicesModelList.Where(w => w.IsSelected).Select(c => c.InvoiceNumber));
            checkoutDetailsModel.OutStadningPaymentInvoicesIdsList = string.Join(",", _customerInvoicesModelList.Where(w => w.IsSelected).Select(c => c.InvoiceId));
            checkoutDetailsModel.IsOutStadningPayment = true;
            checkoutDetailsModel.GateWayModel = _gatewayModel;
            // A zero or negative total, such as when nothing is selected, shows the alert instead
            // of navigating.
            if (checkoutDetailsModel.CartTotal > 0)
            {
                // With a null gateway or the "No Result" gateway the handler does nothing visible
                // and only re-enables the frame.
                if (_gatewayModel != null && _gatewayModel.GateWay != "No Result")
                {
                    await Navigation.PushAsync(new PaymentPage(App.Resolve<IPaymentBusiness>(), checkoutDetailsModel));
                }
            }
            else
            {
                AlertPopup alertPopup = new AlertPopup("A", "No amount to proceed.", true, 50, 30);
                alertPopup.Show();
            }
            frmPay.IsEnabled = true;
        }

        private async void CheckOutNow(CheckoutDetailsModel checkoutDetailsModel)
        {
            bool isSuccess = false;
            string invoicenumber = "";
            // Only outstanding payments are handled. Any other model makes this method do nothing.
            if (checkoutDetailsModel.IsOutStadningPayment)
            {
                try
                {

                    var OutStandingPaymentModel = new OutStandingPaymentModel();
                    OutStandingPaymentModel.requestType = "outstandingPayment";
                    OutStandingPaymentModel.apiUsername = _username;
                    OutStandingPaymentModel.apiKey = _apiKey;
                    OutStandingPaymentModel.customerId = _customerId;
                    OutStandingPaymentModel.providerId = _providerId;
                    // Invoice ids are sent only when the invoice-number list is non-empty.
                    // pay_Clicked builds both lists from the same selected invoices.
                    if (!string.IsNullOrEmpty(checkoutDetailsModel.OutStadningPaymentInvoicesList))
                    {
                        OutStandingPaymentModel.invoiceIds = checkoutDetailsModel.OutStadningPaymentInvoicesIdsList;
                    }
                    var carddetails = new CheckoutCardDetails();
                    // The "No Result" gateway sends the total with placeholder card fields: "0"
                    // for ids and flags, and empty strings for card data.
                    if (checkoutDetailsModel.GateWayModel.GateWay == "No Result")
                    {
                        carddetails.gateway = checkoutDetailsModel.GateWayModel.GateWay;
                        // ToString uses the invariant culture, so the decimal separator is always
                        // a period.
                        carddetails.amount = checkoutDetailsModel.CartTotal.ToString(CultureInfo.InvariantCulture);
                        carddetails.selectedBillingAddress = "0";
                        carddetails.exitingcardid = "0";
                        carddetails.cardholdername = "";
                        carddetails.cardnumber = "";
                        carddetails.expiryYear = "";
                        carddetails.expiryMonth = "";
                        carddetails.cvv = "";
                        carddetails.saveCard = "0";
                    }
                    else
                    {
                        // When CardDetails is null, carddetails is sent with its properties left
                        // unset.
                        if (checkoutDetailsModel.CardDetails != null)
                        {
                            carddetails.gateway = checkoutDetailsModel.GateWayModel.GateWay;
                            carddetails.amount = checkoutDetailsModel.CartTotal.ToString(CultureInfo.InvariantCulture);
                            carddetails.selectedBillingAddress = "0";
                            // A missing or "0" CardId means a new card, so the full card data is
                            // sent. Any other id sends only that stored card id.
                            if (string.IsNullOrEmpty(checkoutDetailsModel.CardDetails.CardId) || checkoutDetailsModel.CardDetails.CardId == "0")
                            {
                                carddetails.exitingcardid = "0";
                                carddetails.cardholdername = checkoutDetailsModel.CardDetails.HolderName;
                                carddetails.cardnumber = checkoutDetailsModel.CardDetails.CardNumber;
                                carddetails.expiryYear = checkoutDetailsModel.CardDetails.ExpiryYear;
                                carddetails.expiryMonth = checkoutDetailsModel.CardDetails.ExpiryMonth;
                                carddetails.cvv = checkoutDetailsModel.CardDetails.CVV;
                                // The bool is sent as "1" or "0".
                                carddetails.saveCard = checkoutDetailsModel.CardDetails.SaveCard ? "1" : "0";
                            }
                            else
                            {
                                carddetails.exitingcardid = checkoutDetailsModel.CardDetails.CardId;
                            }
                        }
                    }
                    OutStandingPaymentModel.carddetails = carddetails;

                    var serializedRequestbody = JsonConvert.SerializeObject(OutStandingPaymentModel);
                    var response = await _paymentBusiness.OutStandingPayment(serializedRequestbody);
                    // Any non-empty response string counts as success; its content is not
                    // inspected. An empty response shows neither popup nor alert.
                    if (!string.IsNullOrEmpty(response))
                    {
                        invoicenumber = checkoutDetailsModel.OutStadningPaymentInvoicesList;
                        isSuccess = true;
                    }
                    if (isSuccess)
                    {
                        PaymentSuccessPopup paymentSuccessPopup = new PaymentSuccessPopup(invoicenumber, true);
                        // The popup's callback is routed to CallbackMethod, which re-enables the
                        // pay frame.
                        paymentSuccessPopup.CallbackEvent += (sender, isPopupdone) => { CallbackMethod(sender, isPopupdone); };
                        paymentSuccessPopup.Show();
                    }
                }
                catch (Exception ex)
                {
                    string ss = ex.Message;
                    // Any exception thrown while building, serializing or sending the request ends
                    // in this generic alert.
                    AlertPopup alertPopup = new AlertPopup("A", "Payment could not be completed. Please try again.", true, 50, 30);
                    alertPopup.Show();
                }
            }
        }
        private void CallbackMethod(object sender, bool isPopupdone)
        {
            // The frame is re-enabled only when the popup reports true.
            if (isPopupdone)
            {
                frmPay.IsEnabled = true;
            }
        }
    }
}
