namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A package the customer holds that covers the service; the person page offers to redeem
    /// it. The counts are shown as given.
    /// </summary>
    public class AppointmentPackagesItemModel
    {
        public string PackageName { get; set; }
        public string QuantityTotal { get; set; }
        public string Booked { get; set; }
        public string Available { get; set; }

        /// <summary>
        /// With PackageItemId, tells the cart which package is redeemed.
        /// </summary>
        public string PackageEnrollmentId { get; set; }

        public string PackageItemId { get; set; }
    }
}
