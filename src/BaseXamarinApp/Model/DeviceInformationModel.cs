namespace BaseXamarinApp.Model
{
    /// <summary>
    /// Request body of "setCustomerAppLoggedInInfo", sent after a login to record the device.
    /// </summary>
    public class DeviceInformationModel
    {
        public string requestType { get; set; }
        public string apiUsername { get; set; }
        public string apiKey { get; set; }
        public string customerId { get; set; }
        public string providerId { get; set; }
        public string deviceId { get; set; }
        public string deviceName { get; set; }
        public string deviceType { get; set; }

        /// <summary>
        /// DeviceInfo.Platform as text; "Android" makes the caller send the androidID property as
        /// deviceId, anything else the IOSId property.
        /// </summary>
        public string platform { get; set; }

        public string deviceVersion { get; set; }
        public string appVersion { get; set; }
        public string loginDateTime { get; set; }
    }
}
