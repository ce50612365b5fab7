namespace BaseXamarinApp.Model
{
    /// <summary>
    /// Body of "saveFamilyMember", which adds a family member, or changes one when memberId is not
    /// 0. The portal answers true when it saved.
    /// </summary>
    public class SaveFamilyMemberModel
    {
        public string requestType { get; set; }
        public string apiUsername { get; set; }
        public string apiKey { get; set; }
        public int customerId { get; set; }
        public int providerId { get; set; }
        public int memberId { get; set; }
        public string firstName { get; set; }
        public string middleName { get; set; }
        public string lastName { get; set; }

        /// <summary>
        /// A RelationshipModel Id as text; "6" when none was picked.
        /// </summary>
        public string relationShip { get; set; }

        /// <summary>
        /// The emergency contact's RelationshipModel Id as text; "6" when none was picked.
        /// </summary>
        public string contactrelationship { get; set; }

        public string emgcontactName { get; set; }
        public string emgcontactphone { get; set; }
        public string gender { get; set; }

        /// <summary>
        /// Date of birth as shown in the date entry; "" when none.
        /// </summary>
        public string doB { get; set; }

        public string email { get; set; }
        public string phone { get; set; }
        public string mobile { get; set; }
        public string details { get; set; }
    }
}
