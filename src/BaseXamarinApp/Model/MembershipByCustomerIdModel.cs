namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A membership the customer holds. The booking lists compare MembershipId with the
    /// memberShipItemId of an item's MembershipAccessItems to let a member book a members-only item.
    /// </summary>
    public class MembershipByCustomerIdModel
    {
        public int MembershipId { get; set; }
    }
}
