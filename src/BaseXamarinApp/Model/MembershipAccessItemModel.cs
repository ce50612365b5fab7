namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A membership whose holders may book an item; the booking lists compare memberShipItemId
    /// with the customer's MembershipByCustomerIdModel.MembershipId.
    /// </summary>
    public class MembershipAccessItemModel
    {
        public int memberShipItemId { get; set; }
    }
}
