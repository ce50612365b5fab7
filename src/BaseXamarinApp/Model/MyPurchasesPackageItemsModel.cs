namespace BaseXamarinApp.Model
{
    /// <summary>
    /// One item included in a purchased package, as listed in the purchases popup.
    /// </summary>
    public class MyPurchasesPackageItemsModel
    {
        public string ServiceName { get; set; }
        public string ItemType { get; set; }
        public int Quantity { get; set; }
        public int Used { get; set; }
        public int Available { get; set; }
    }
}
