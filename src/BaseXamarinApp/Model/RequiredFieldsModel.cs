/*
 * Carries per-field registration flags as plain settable booleans, pairing a show flag with a
 * required flag for every field except the password, which has only a show flag.
 */
namespace BaseXamarinApp.Model
{
    /// <summary>
    /// Which registration fields the business shows (*Show) and which must be filled in
    /// (*Required).
    /// </summary>
    public class RequiredFieldsModel
    {
        /// <summary>
        /// Every flag defaults to false, so a field that is never set reads as neither shown nor
        /// required.
        /// </summary>
        public bool EmailShow { get; set; }
        public bool EmailRequired { get; set; }
        /// <summary>
        /// Password has no Required partner, so nothing in this model marks it as mandatory.
        /// </summary>
        public bool PasswordShow { get; set; }
        public bool FirstnameShow { get; set; }
        public bool FirstnameRequired { get; set; }
        public bool LastnameShow { get; set; }
        public bool LastnameRequired { get; set; }
        public bool TitleShow { get; set; }
        public bool TitleRequired { get; set; }
        public bool GenderShow { get; set; }
        public bool GenderRequired { get; set; }
        public bool DobShow { get; set; }
        public bool DobRequired { get; set; }
        public bool AddressShow { get; set; }
        public bool AddressRequired { get; set; }
        public bool HomeNumberShow { get; set; }
        public bool HomeNumberRequired { get; set; }
        public bool MobileNumberShow { get; set; }
        public bool MobileNumberRequired { get; set; }
        public bool BusinessPhoneShow { get; set; }
        public bool BusinessPhoneRequired { get; set; }
        public bool BusinessNameShow { get; set; }
        public bool BusinessNameRequired { get; set; }
        public bool WebsiteShow { get; set; }
        public bool WebsiteRequired { get; set; }
        public bool ReferralShow { get; set; }
        public bool ReferralRequired { get; set; }
    }
}
