namespace BaseXamarinApp.Model
{
    /// <summary>
    /// The signed-in customer's profile.
    /// </summary>
    public class CustomerModel
    {
        public int CustomerId { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public string CustomerFirstLastName { get; set; }
        public string Email { get; set; }

        /// <summary>
        /// The gender's name, e.g. "Female", as the gender picker lists it.
        /// </summary>
        public string Gender { get; set; }

        /// <summary>
        /// "yyyy-MM-dd"; "0000-00-00" means none.
        /// </summary>
        public string Birthday { get; set; }

        public string HomePhone { get; set; }
        public string BusinessPhone { get; set; }
        public string BusinessName { get; set; }
        public string MobilePhone { get; set; }
        public string Fax { get; set; }
        public string Website { get; set; }

        /// <summary>
        /// Empty when the customer is not a member.
        /// </summary>
        public string MemberId { get; set; }

        /// <summary>
        /// Matches a CarrierModel.CarrierId.
        /// </summary>
        public string CarrierId { get; set; }

        /// <summary>
        /// Whether chat is turned off for this customer.
        /// </summary>
        public bool CustomerDisableChat { get; set; }

        public string DOB { get; set; }

        /// <summary>
        /// The icon-font glyph shown for the gender.
        /// </summary>
        public string GenderIcon { get; set; }

        public string DisplayMobile { get; set; }
        public string DisplayPhone { get; set; }
        public string DisplayBusinessPhone { get; set; }
        public string DisplayFax { get; set; }
        public string CarrierDisplayName { get; set; }
        public string BusinessDisplayName { get; set; }
        public string WebsiteDisplayName { get; set; }
    }
}
