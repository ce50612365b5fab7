namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A package the customer owns that can pay for the class being booked.
    /// </summary>
    public class ClassPackagesModel
    {
        public string PackageName { get; set; }

        /// <summary>
        /// Bookings the package holds in all; Booked of them are used and Available are left.
        /// </summary>
        public int QuantityTotal { get; set; }

        public int Booked { get; set; }
        public int Available { get; set; }

        /// <summary>
        /// Sent with the cart line when the booking redeems the package.
        /// </summary>
        public int PackageEnrollmentId { get; set; }

        public int PackageItemId { get; set; }
    }
}
