namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A booked appointment from the cart, added to the device calendar after the order.
    /// </summary>
    public class AppointmentSlots
    {
        public string ItemName { get; set; }

        /// <summary>
        /// The booked time, "MMM dd yyyy hh:mm tt".
        /// </summary>
        public string Slot { get; set; }

        public string LocationName { get; set; }
        public string ResourceName { get; set; }
    }
}
