using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A cart line: what the booking and shop pages send to the cart, and what the cart page
    /// lists. Which members matter depends on ItemType.
    /// </summary>
    public class CartModel : INotifyPropertyChanged
    {
        private int _quantity;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The cart line's id; 0 for a new line.
        /// </summary>
        public int Id { get; set; }

        public int CustomerId { get; set; }
        public int ProviderId { get; set; }

        /// <summary>
        /// "appointments", "class", "membership", "package", "product" or "giftCard".
        /// </summary>
        public string ItemType { get; set; }

        public int ItemId { get; set; }
        public string ItemName { get; set; }
        public string ImageName { get; set; }

        /// <summary>
        /// The price of one.
        /// </summary>
        public double Price { get; set; }

        /// <summary>
        /// The cart page's plus and minus buttons change it on the row shown.
        /// </summary>
        public int Quantity
        {
            get { return _quantity; }
            set
            {
                _quantity = value;
                OnPropertyChanged();
            }
        }

        public double DeliveryPrice { get; set; }

        /// <summary>
        /// The line's total; the cart page adds the lines of a group to its total.
        /// </summary>
        public double ProductTotalPrice { get; set; }

        /// <summary>
        /// Set by the portal on a membership line; the cart page counts it as a discount.
        /// </summary>
        public double MemberShipDiscountedPrice { get; set; }

        /// <summary>
        /// The chosen way to pay. A cart holding only a class whose PaymentOption is "0" skips the
        /// billing page.
        /// </summary>
        public string PaymentOption { get; set; }

        /// <summary>
        /// The line is paid with the service's initial deposit.
        /// </summary>
        public bool initialDeposit { get; set; }

        /// <summary>
        /// Set by the portal when the line may be paid later.
        /// </summary>
        public bool PayLaterOption { get; set; }

        /// <summary>
        /// The cart id of the booking an add-on line belongs to; "0" for none.
        /// </summary>
        public string ParentCartId { get; set; }

        public bool IsAddOn { get; set; }

        /// <summary>
        /// The add-on's id on an add-on line.
        /// </summary>
        public int addonId { get; set; }

        public int InventoryId { get; set; }

        /// <summary>
        /// The family member the line is for; 0 for the customer.
        /// </summary>
        public int MemberId { get; set; }

        public bool IsService { get; set; }
        public bool IsClass { get; set; }
        public bool IsProduct { get; set; }
        public bool IsMembership { get; set; }
        public bool IsPackage { get; set; }
        public bool IsGiftCard { get; set; }

        /// <summary>
        /// "1" when the service needs a deal-site voucher; checkout then asks for its code.
        /// </summary>
        public string IsGroupOnService { get; set; }

        /// <summary>
        /// "1" when the product is shipped, "0" otherwise.
        /// </summary>
        public string IsShippingProductsAvaialble { get; set; }

        public bool IsPickUpfromStore { get; set; }

        /// <summary>
        /// Where a shipped product goes: the customer's default shipping address.
        /// </summary>
        public DisplayAddressDetailsModel AddressDetailsModel { get; set; }

        /// <summary>
        /// Set when ProductProperties carries the chosen options.
        /// </summary>
        public bool HasProperties { get; set; }

        public ProductProperties ProductProperties { get; set; }
        public List<InventoryCheckOptionModel> Options { get; set; }
        public int LocationId { get; set; }
        public string LocationName { get; set; }
        public string ResourceId { get; set; }
        public string ResourceName { get; set; }

        /// <summary>
        /// The booked time as shown, "MMM dd yyyy hh:mm tt".
        /// </summary>
        public string Slot { get; set; }

        /// <summary>
        /// The booked time as the portal books it, "MMM dd yyyy hh:mm tt".
        /// </summary>
        public string APISlotName { get; set; }

        public string TimeZoneName { get; set; }
        public List<AppointmentGuestPersonItemModel> AdditionalAppointments { get; set; }
        public bool AdditionalPersonBeNamed { get; set; }
        public bool AdditionalPersonFromOnline { get; set; }

        /// <summary>
        /// How many additional persons come along.
        /// </summary>
        public int AdditionalPersonmaxallow { get; set; }

        public double AdditionalPrice { get; set; }
        public bool AdvanceBooking { get; set; }
        public double AdvanceBookingFee { get; set; }

        /// <summary>
        /// Set by the portal on a package line.
        /// </summary>
        public string PackageName { get; set; }

        /// <summary>
        /// With PackageItemId, the package the customer redeems for this line.
        /// </summary>
        public string PackageEnrollmentId { get; set; }

        public string PackageItemId { get; set; }
        public List<AssociatedItemModel> PackageItemList { get; set; }
        public PackagePaymentModel PackagePaymentOptionModel { get; set; }

        /// <summary>
        /// Set by the portal on a membership line.
        /// </summary>
        public string MembershipName { get; set; }

        public List<MemberhipPaymentModel> MembershipPaymentOptionModelList { get; set; }
        public string SignupType { get; set; }

        /// <summary>
        /// Comma-separated ids of the members included in the membership.
        /// </summary>
        public string IncludedmemberIds { get; set; }

        /// <summary>
        /// Comma-separated names of the members included in the membership.
        /// </summary>
        public string IncludedmemberNames { get; set; }

        /// <summary>
        /// Comma-separated ids of the members added to the membership beyond those included.
        /// </summary>
        public string AdditionalmemberIds { get; set; }

        public string AdditionalmemberNames { get; set; }
        public ClassPaymentOptionModel ClassPaymentOptionModel { get; set; }

        /// <summary>
        /// The booked session's id, or the class's sessions as the class list sent them.
        /// </summary>
        public string ClassSessionId { get; set; }

        public string ClassSessionDates { get; set; }
        public int SignupRequirement { get; set; }

        /// <summary>
        /// "1" when the class takes this booking on its wait list.
        /// </summary>
        public string WaitlistStart { get; set; }

        public string GiftCardToName { get; set; }
        public string GiftCardToEmail { get; set; }
        public string GiftCardGreetingMessage { get; set; }
        public CouponCodes couponcodes { get; set; }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
