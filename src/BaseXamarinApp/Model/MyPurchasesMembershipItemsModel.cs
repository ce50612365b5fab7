namespace BaseXamarinApp.Model
{
    /// <summary>
    /// One item included in a purchased membership, as listed in the purchases popup.
    /// </summary>
    public class MyPurchasesMembershipItemsModel
    {
        public string Item { get; set; }
        public string Type { get; set; }
        public string Discount { get; set; }
        public string FromDate { get; set; }
        public string ToDate { get; set; }
        public int Quantity { get; set; }
        public int Used { get; set; }
        public int Available { get; set; }
    }
}
