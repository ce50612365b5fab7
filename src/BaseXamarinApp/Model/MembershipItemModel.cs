using System.Collections.Generic;
using Xamarin.Forms;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A membership as the membership list shows it. The purchase pages pass the same instance
    /// along and store the customer's choices on it (the Selected... members).
    /// </summary>
    public class MembershipItemModel
    {
        public int Id { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// Shown as the membership page's title.
        /// </summary>
        public string Type { get; set; }

        public string Details { get; set; }
        public string Image { get; set; }
        public ImageSource ImageSource => Image;
        public bool ImageIsVisible { get; set; }
        public decimal Price { get; set; }
        public string Duration { get; set; }
        public string Expiration { get; set; }

        public int PaymentOptionType { get; set; }

        /// <summary>
        /// "individual", "group", "corporate", ... (compared ignoring case). A group or corporate
        /// membership goes to the customer list, an individual one to the family member list.
        /// </summary>
        public string SignupType { get; set; }

        /// <summary>
        /// How many members the membership includes besides the customer.
        /// </summary>
        public int NoOfMembers { get; set; }

        /// <summary>
        /// How many more members may be added beyond NoOfMembers, at extra charge.
        /// </summary>
        public int NoOfAdditionalMembers { get; set; }

        /// <summary>
        /// The customer may buy for family members; otherwise only for themself.
        /// </summary>
        public bool AllowMemberRegistration { get; set; }

        /// <summary>
        /// The items the membership includes.
        /// </summary>
        public List<AssociatedItemModel> AssociatedItemList { get; set; }

        public List<MembershipLocationModel> MembershipLocationModelList { get; set; }

        public bool IsSelected { get; set; }
        public MembershipLocationModel SelectedLocationModel { get; set; }

        /// <summary>
        /// The membership's fee rows; the cart takes them as MembershipPaymentOptionModelList.
        /// </summary>
        public List<MemberhipPaymentModel> SelectedPaymentModelList { get; set; }

        /// <summary>
        /// The people the membership is bought for (its included members).
        /// </summary>
        public List<FamilyMembersModel> SelectedPersonModel { get; set; }

        /// <summary>
        /// The additional members, saved to the cart as a line of their own.
        /// </summary>
        public List<FamilyMembersModel> SelectedAdditionalPersonModel { get; set; }

        /// <summary>
        /// Tells the add-family-member page which page to return to: the additional members
        /// page when true, the member list otherwise.
        /// </summary>
        public bool FromAdditionalMemberPage { get; set; }

        public Color CellItemBorderColor { get; set; }
        public Color CellBakgroundColor { get; set; }
        public Color CellItemTextColor { get; set; }
        public Color ItemSelectedBakgroundColor { get; set; }
        public Thickness ItemSelectedPadding { get; set; }
    }
}
