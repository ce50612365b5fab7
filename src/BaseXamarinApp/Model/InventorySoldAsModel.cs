namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A choice of the product page's "sold as" picker: 1 "Individual Item" or 2 "Case".
    /// </summary>
    public class InventorySoldAsModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
