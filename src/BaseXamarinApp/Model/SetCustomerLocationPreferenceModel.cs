namespace BaseXamarinApp.Model
{
    /// <summary>
    /// The JSON the app sends to store the customer's preferred location (requestType
    /// "setCustomerLocationPreference").
    /// </summary>
    public class SetCustomerLocationPreferenceModel
    {
        public string requestType { get; set; }
        public string apiUsername { get; set; }
        public string apiKey { get; set; }
        public string customerId { get; set; }
        public string providerId { get; set; }
        public string locationId { get; set; }
    }
}
