using Xamarin.Forms;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A family member of the customer. The person pages also build a "Self" entry with Id 0 for
    /// the customer; Id is what the cart receives as MemberId.
    /// </summary>
    public class FamilyMembersModel
    {
        public int Id { get; set; }
        public int CustomerId { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }

        /// <summary>
        /// First and last name. The person pages drop rows whose FullName is empty, so the "Self"
        /// entry they build with FirstName only must still get one.
        /// </summary>
        public string FullName => ((FirstName ?? "") + " " + (LastName ?? "")).Trim();

        public string Email { get; set; }
        public string HomePhone { get; set; }
        public string MobilePhone { get; set; }
        public string Gender { get; set; }

        /// <summary>
        /// Date of birth as the portal stores it, e.g. "2001-04-30"; "0000-00-00" means none.
        /// </summary>
        public string Dob { get; set; }

        public string Relation { get; set; }
        public int RelationId { get; set; }
        public string Details { get; set; }
        public string EmgcontactName { get; set; }
        public int ContactrelationshipId { get; set; }
        public string Emgcontactphone { get; set; }
        public bool Status { get; set; }
        public bool IsPrimary { get; set; }
        public bool Type { get; set; }
        public int DisplayOrder { get; set; }
        public int Sequence { get; set; }
        public bool IsSelected { get; set; }
        public bool IsCheckIconVisible => IsSelected;
        public bool IsAddIconVisible => !IsSelected;
        public Color CellBakgroundColor { get; set; }
        public Color CellBorderBakgroundColor { get; set; }
        public Color CellItemTextColor { get; set; }
    }
}
