using Xamarin.Forms;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// An additional person on a booking: a family member or a typed-in guest. The same shape is
    /// the body of "saveGuestMember", which stores a guest and answers the new guest's id.
    /// </summary>
    public class AppointmentGuestPersonItemModel
    {
        public string requestType { get; set; }
        public string apiUsername { get; set; }
        public string apiKey { get; set; }
        public int customerId { get; set; }
        public int providerId { get; set; }

        /// <summary>
        /// Set for a family member: the member's id.
        /// </summary>
        public string additionalMemberId { get; set; }

        /// <summary>
        /// Set for a typed-in guest: the id "saveGuestMember" answered.
        /// </summary>
        public string additionalGuestId { get; set; }

        public string guestFirstName { get; set; }
        public string guestLastName { get; set; }
        public string guestEmail { get; set; }

        /// <summary>
        /// Date of birth as typed or as the portal stores it; "" when unknown.
        /// </summary>
        public string guestDob { get; set; }

        /// <summary>
        /// First and last name as listed; a typed-in guest's ends in "(Guest)".
        /// </summary>
        public string guestfullName { get; set; }

        public string id { get; set; }
        public Color CellBakgroundColor { get; set; }
    }
}
