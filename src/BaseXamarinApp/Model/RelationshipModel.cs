namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A relationship a family member can have to the customer, e.g. "Spouse".
    /// </summary>
    public class RelationshipModel
    {
        /// <summary>
        /// Sent as relationShip when a member is saved; 6 is sent when none is picked.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// The text the relationship pickers show.
        /// </summary>
        public string Name { get; set; }
    }
}
