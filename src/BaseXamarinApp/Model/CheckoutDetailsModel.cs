using System.Collections.Generic;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// What the checkout pages (address, billing, payment, confirm) hand on to each other. It is
    /// also used to pay outstanding invoices, with IsOutStadningPayment set.
    /// </summary>
    public class CheckoutDetailsModel
    {
        public double CartTotal { get; set; }
        public CouponCodes couponCodes { get; set; }

        /// <summary>
        /// The booked appointment slots, added to the device calendar after the order.
        /// </summary>
        public List<AppointmentSlots> AppointmentSlotsForCalenderEvent { get; set; }

        public PickupAddressDetailsModel PickupAddressDetails { get; set; }
        public DisplayAddressDetailsModel ShippingAddressDetails { get; set; }
        public DisplayAddressDetailsModel BillingAddressDetails { get; set; }

        /// <summary>
        /// The portal's payment gateway; a GateWay of "No Result" means there is no card step.
        /// </summary>
        public GateWayModel GateWayModel { get; set; }

        public CardDetailsModel CardDetails { get; set; }

        public bool IsOutStadningPayment { get; set; }

        /// <summary>
        /// Comma-separated invoice numbers, for display.
        /// </summary>
        public string OutStadningPaymentInvoicesList { get; set; }

        /// <summary>
        /// Comma-separated invoice ids, in the same order, as sent to the portal.
        /// </summary>
        public string OutStadningPaymentInvoicesIdsList { get; set; }
    }
}
