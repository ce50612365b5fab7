namespace BaseXamarinApp.Model
{
    /// <summary>
    /// An entry of the purchases type picker. Type is sent as searchItemType; "" means all types.
    /// </summary>
    public class PurchasePickerItemTypeModel
    {
        public string Name { get; set; }
        public string Type { get; set; }
    }
}
