using System.Collections.Generic;
using Xamarin.Forms;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A class as the class list shows it. The booking pages pass the same instance along and
    /// store the customer's choices on it (the Selected... members and FormsAgreements).
    /// </summary>
    public class ClassItemModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string CategoryName { get; set; }
        public string Description { get; set; }
        public string Image { get; set; }
        public ImageSource ImageSource => Image;
        public ImageSource ImageSourceForViewPage => Image;
        public bool ImageIsVisible { get; set; }
        public string FileUrl { get; set; }
        public decimal Price { get; set; }

        /// <summary>
        /// The price for full payment; when above 0 it is what the cart is charged.
        /// </summary>
        public decimal DiscountedPrice { get; set; }

        public bool IsDiscountAmount { get; set; }

        /// <summary>
        /// Strikes the regular price through when the discounted price is shown.
        /// </summary>
        public TextDecorations RegularPriceStrike => IsDiscountAmount ? TextDecorations.Strikethrough : TextDecorations.None;

        public string PriceRange { get; set; }
        public bool _isPrice { get; set; }
        public bool _isPriceRange { get; set; }

        /// <summary>
        /// The class's session ids as the cart's ClassSessionId takes them.
        /// </summary>
        public string Sessions { get; set; }

        /// <summary>
        /// The session dates separated by "&lt;br/&gt;".
        /// </summary>
        public string SessionDates { get; set; }

        /// <summary>
        /// 3 or 4: the customer picks sessions, with 3 only one.
        /// </summary>
        public int SignupRequirementId { get; set; }

        public string ClassSignupRequirementType { get; set; }
        public string ResourceName { get; set; }
        public string LocationName { get; set; }
        public int AvailableSeats { get; set; }

        /// <summary>
        /// Most members one booking may take.
        /// </summary>
        public int NoOfSeatsCanbePurchased { get; set; }

        public bool IsClassFull { get; set; }
        public bool IsClassNotFull { get; set; }

        /// <summary>
        /// A full class still takes bookings, onto its wait list.
        /// </summary>
        public bool WaitListRequirement { get; set; }

        public int WaitListLimit { get; set; }
        public int AvailableWaitListSeats { get; set; }

        /// <summary>
        /// Above 0 when the customer chooses a payment option for the class.
        /// </summary>
        public int PaymentOptionType { get; set; }

        /// <summary>
        /// The customer may book for family members; otherwise only for themself.
        /// </summary>
        public bool AllowMemberRegistration { get; set; }

        public string Forms { get; set; }

        /// <summary>
        /// Non-empty when the class needs this code before booking; checked on the device.
        /// </summary>
        public string AccessCode { get; set; }

        /// <summary>
        /// The memberships that may book the class; null when anyone may.
        /// </summary>
        public List<MembershipAccessItemModel> MembershipAccessItems { get; set; }

        public string MembershipMsg { get; set; }
        public string EventDateLabel { get; set; }
        public string EventTimeLabel { get; set; }
        public string EventSpaceLabel { get; set; }
        public string EventStaffLabel { get; set; }
        public string EventWaitListLabel { get; set; }
        public string EventAgeLabel { get; set; }
        public string EventMartialLabel { get; set; }
        public bool IsBookEnabled { get; set; }
        public string BookButtonName { get; set; }
        public bool IsSelected { get; set; }
        public bool IsGrantAccess { get; set; }
        public ItemFormsAgreementsModel FormsAgreements { get; set; }
        public ClassPaymentOptionModel SelectedPaymentMethod { get; set; }
        public List<ClassSessionModel> SelectedSessionModel { get; set; }
        public List<ClassAddOnsModel> SelectedAddOnsModelList { get; set; }
        public List<ProductItemModel> SelectedAddOnsProductItemModel { get; set; }
        public List<FamilyMembersModel> SelectedPersonModel { get; set; }
        public Color CellItemBorderColor { get; set; }
        public Color CellBakgroundColor { get; set; }
        public Color CellItemTextColor { get; set; }
        public Color ItemSelectedBakgroundColor { get; set; }
        public Thickness ItemSelectedPadding { get; set; }
    }
}
