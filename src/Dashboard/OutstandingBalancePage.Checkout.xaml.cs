/*
 * Pays outstanding invoices from the checkout page. CheckOutNow builds an outstanding-payment
 * request from the checkout details and the page's stored API credentials. It serializes the
 * request to JSON and sends it through _paymentBusiness. A non-empty response counts as success
 * and opens a success popup. The popup's callback, CallbackMethod, pushes a new dashboard page
 * once the popup reports it is done, and any exception ends in a "Payment failed" alert.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using BaseXamarinApp.Views.PopUp;
using Newtonsoft.Json;
using System;
using Xamarin.Forms;

namespace BaseXamarinApp.Views.Dashboard
{
    public partial class OutstandingBalancePage : ContentPage
    {
        /// <summary>
        /// Does nothing unless IsOutStadningPayment is set. Because the method is async void,
        /// callers cannot await it, and errors reach the user only through the alert in the catch
        /// block.
        /// </summary>
        private async void CheckOutNow(CheckoutDetailsModel checkoutDetailsModel)
        {
            bool isSuccess = false;
            string invoicenumber = "";
            if (checkoutDetailsModel.IsOutStadningPayment)
            {
                try
                {
                    OutStandingPaymentModel outStandingPaymentModel = new OutStandingPaymentModel
                    {
                        requestType = "outstandingPayment",
                        apiUsername = _username,
                        apiKey = _apiKey,
                        customerId = _customerId,
                        providerId = _providerId
                    };

                    // The guard tests the invoice list text, but the ids list is what gets
                    // attached; when the text is null or empty, invoiceIds is left unset.
                    if (!string.IsNullOrEmpty(checkoutDetailsModel.OutStadningPaymentInvoicesList))
                    {
                        outStandingPaymentModel.invoiceIds = checkoutDetailsModel.OutStadningPaymentInvoicesIdsList;
                    }

                    CheckoutCardDetails cardDetails = new CheckoutCardDetails();

                    // With the "No Result" gateway no card data is sent: every card field gets a
                    // blank or "0" placeholder, while gateway and amount still carry real values.
                    // If neither branch matches, such as another gateway with null CardDetails,
                    // cardDetails is sent with nothing set here.
                    if (checkoutDetailsModel.GateWayModel.GateWay == "No Result")
                    {
                        cardDetails.gateway = checkoutDetailsModel.GateWayModel.GateWay;
                        cardDetails.amount = checkoutDetailsModel.CartTotal.ToString();
                        cardDetails.selectedBillingAddress = "0";
                        cardDetails.exitingcardid = "0";
                        cardDetails.cardholdername = "";
                        cardDetails.cardnumber = "";
                        cardDetails.expiryYear = "";
                        cardDetails.expiryMonth = "";
                        cardDetails.cvv = "";
                        cardDetails.saveCard = "0";
                    }
                    else if (checkoutDetailsModel.CardDetails != null)
                    {
                        cardDetails.gateway = checkoutDetailsModel.GateWayModel.GateWay;
                        cardDetails.amount = checkoutDetailsModel.CartTotal.ToString();
                        cardDetails.selectedBillingAddress = "0";

                        // An empty or "0" CardId means a newly entered card, so the full card data
                        // is copied and SaveCard becomes "1" or "0". Any other id picks a stored
                        // card, and only exitingcardid is set.
                        if (string.IsNullOrEmpty(checkoutDetailsModel.CardDetails.CardId) || checkoutDetailsModel.CardDetails.CardId == "0")
                        {
                            cardDetails.exitingcardid = "0";
                            cardDetails.cardholdername = checkoutDetailsModel.CardDetails.HolderName;
                            cardDetails.cardnumber = checkoutDetailsModel.CardDetails.CardNumber;
                            cardDetails.expiryYear = checkoutDetailsModel.CardDetails.ExpiryYear;
                            cardDetails.expiryMonth = checkoutDetailsModel.CardDetails.ExpiryMonth;
                            cardDetails.cvv = checkoutDetailsModel.CardDetails.CVV;
                            cardDetails.saveCard = checkoutDetailsModel.CardDetails.SaveCard ? "1" : "0";
                        }
                        else
                        {
                            cardDetails.exitingcardid = checkoutDetailsModel.CardDetails.CardId;
                        }
                    }

                    outStandingPaymentModel.carddetails = cardDetails;

                    var json = JsonConvert.SerializeObject(outStandingPaymentModel);

                    // Any non-null, non-empty response counts as success without its contents
                    // being checked. An empty response shows neither a popup nor an alert.
                    var response = await _paymentBusiness.OutStandingPayment(json);
                    if (!string.IsNullOrEmpty(response))
                    {
                        // The invoice list text is what the success popup displays as its invoice
                        // number.
                        invoicenumber = checkoutDetailsModel.OutStadningPaymentInvoicesList;
                        isSuccess = true;
                    }

                    if (isSuccess)
                    {
                        var popUp = new PaymentSuccessPopup(invoicenumber, true);
                        // The handler is subscribed before Show so the popup's done result reaches
                        // CallbackMethod.
                        popUp.CallbackEvent += CallbackMethod;
                        popUp.Show();
                    }
                }
                catch (Exception ex)
                {
                    // The user sees the exception message, while the full exception goes to the
                    // debug output.
                    var error = ex.Message;
                    System.Diagnostics.Debug.WriteLine(ex);
                    await DisplayAlert("Payment failed", error, "OK");
                }
            }
        }

        /// <summary>
        /// Receives the popup's done flag; a false value leaves the user on this page.
        /// </summary>
        private async void CallbackMethod(object sender, bool isPopupdone)
        {
            if (isPopupdone)
            {
                // The dashboard gets an IDashboardBusiness resolved through App.Resolve and is
                // pushed on top of the navigation stack, not in place of this page.
                await Navigation.PushAsync(new DashboardNewPage(App.Resolve<IDashboardBusiness>()));
            }
        }
    }
}
