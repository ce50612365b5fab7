using System.Collections.Generic;
using Xamarin.Forms;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A bookable service as the appointment list shows it. The booking pages pass the same
    /// instance along from the list to the cart.
    /// </summary>
    public class AppointmentItemModel
    {
        public int Id { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// The location page shows it as its title.
        /// </summary>
        public string ServiceType { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Length in minutes, e.g. "30".
        /// </summary>
        public string Duration { get; set; }

        public double Cost { get; set; }

        /// <summary>
        /// The price shown instead of Cost when the service takes an initial deposit.
        /// </summary>
        public double ServiceCost { get; set; }

        /// <summary>
        /// Above 0 when the service can be paid in full.
        /// </summary>
        public int FullPaymentChk { get; set; }

        /// <summary>
        /// Above 0 when the service can be paid with an initial deposit; when it is the only way
        /// to pay, the cart line is marked as a deposit.
        /// </summary>
        public int InitialDepositChk { get; set; }

        /// <summary>
        /// Whole-number deposit amount as text; null counts as 0.
        /// </summary>
        public string InitialDeposit { get; set; }

        /// <summary>
        /// Amount left after the deposit, as text; null counts as 0.
        /// </summary>
        public string FinalPayment { get; set; }

        /// <summary>
        /// 0 or below hides the price: the cart line then costs 0.
        /// </summary>
        public int DisplayPrice { get; set; }

        /// <summary>
        /// Shown instead of one price when the service has a price range; "" when it has none.
        /// </summary>
        public string DisplayPriceRangeText { get; set; }

        /// <summary>
        /// Address of the service's forms page.
        /// </summary>
        public string Forms { get; set; }

        public string Image { get; set; }
        public string ImageSource { get; set; }
        public string ImageSourceForViewPage { get; set; }
        public bool ImageIsVisible { get; set; }

        /// <summary>
        /// A number as text; "" or null counts as 0.
        /// </summary>
        public string ServiceNeedsService { get; set; }

        /// <summary>
        /// The customer may book for family members and guests; otherwise only for themself.
        /// </summary>
        public bool AllowMemberRegistration { get; set; }

        /// <summary>
        /// A number as text; above 0 offers a non-member the membership list.
        /// </summary>
        public string MembershipAccess { get; set; }

        /// <summary>
        /// The memberships that may book this service; empty when anyone may.
        /// </summary>
        public List<MembershipAccessItemModel> MembershipAccessItems { get; set; }

        /// <summary>
        /// Non-empty when the service needs this code before booking; checked on the device.
        /// </summary>
        public string AccessCode { get; set; }

        /// <summary>
        /// Set once the customer entered the access code.
        /// </summary>
        public bool IsGrantAccess { get; set; }

        /// <summary>
        /// Above 0 when the customer must choose at least one add-on.
        /// </summary>
        public int AtleastOneAddonRequired { get; set; }

        /// <summary>
        /// The customer may pick several slots, each booked as its own cart line.
        /// </summary>
        public bool MultipleBooking { get; set; }

        /// <summary>
        /// The provider may take overlapping bookings, so a chosen slot is not checked with the
        /// portal.
        /// </summary>
        public bool MultiTasking { get; set; }

        /// <summary>
        /// Slots are chosen by date first and then from every provider group, instead of
        /// provider first.
        /// </summary>
        public bool NewBookingProcess { get; set; }

        /// <summary>
        /// The customer buys a number of appointments instead of picking slots.
        /// </summary>
        public bool NoSlotSelection { get; set; }

        /// <summary>
        /// The label of the number entry when NoSlotSelection is set.
        /// </summary>
        public string NoSlotSelectionText { get; set; }

        /// <summary>
        /// What the business calls its providers, e.g. "Stylist".
        /// </summary>
        public string OnlineResourceDisplayName { get; set; }

        /// <summary>
        /// A deal-site voucher is needed for this service; checkout then asks for its code.
        /// </summary>
        public bool GrouponRequired { get; set; }

        /// <summary>
        /// The person page asks for the additional persons only when set.
        /// </summary>
        public bool AdditionalPersonBeNamed { get; set; }

        public bool AdditionalPersonFromOnline { get; set; }
        public double AdditionalPersonPrice { get; set; }
        public bool AdvanceBooking { get; set; }
        public double AdvanceBookingFee { get; set; }
        public bool AdvancefeeVisible { get; set; }

        /// <summary>
        /// An alert shown under the service.
        /// </summary>
        public string Note { get; set; }

        public bool NoteVisible { get; set; }

        /// <summary>
        /// Shows the single price (Cost).
        /// </summary>
        public bool CostRangeText { get; set; }

        /// <summary>
        /// Shows the price range (DisplayPriceRangeText).
        /// </summary>
        public bool PriceRangeText { get; set; }

        public bool IsSelected { get; set; }

        /// <summary>
        /// The row text of the page's own item template.
        /// </summary>
        public string Title => Name;

        public string HeaderText { get; set; }
        public Color CellItemBorderColor { get; set; }
        public Color CellBakgroundColor { get; set; }
        public Color CellItemTextColor { get; set; }
        public Color ItemSelectedBakgroundColor { get; set; }
        public Thickness ItemSelectedPadding { get; set; }
    }
}
