using System.Collections.Generic;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// The JSON the app sends to ask for a product's stock for the chosen options (requestType
    /// "getInventoryByOption").
    /// </summary>
    public class ProductInventoryModel
    {
        public string requestType { get; set; }
        public string apiUsername { get; set; }
        public string apiKey { get; set; }
        public string customerId { get; set; }
        public string providerId { get; set; }
        public int ProductId { get; set; }
        public List<InventoryCheckOptionModel> Options { get; set; }
    }
}
