using Xamarin.Forms;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A slot of the older slot list.
    /// </summary>
    public class AppointmentSlotItemModel
    {
        /// <summary>
        /// The slot's date and time as text, or "Not Available".
        /// </summary>
        public string Slot { get; set; }

        public string ResourceId { get; set; }
        public Color Color { get; set; }
        public bool IsEnabled { get; set; }
        public double Width { get; set; }
    }
}
