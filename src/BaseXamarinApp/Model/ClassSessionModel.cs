using Xamarin.Forms;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A session of a class that the customer can pick when the class's sign-up requirement asks
    /// for sessions.
    /// </summary>
    public class ClassSessionModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string LocationName { get; set; }
        public string SlotDate { get; set; }
        public string SlotTime { get; set; }
        public string ResouceName { get; set; }
        public int Slots { get; set; }
        public int AvailableSlots { get; set; }
        public string EnrollmentStatus { get; set; }

        /// <summary>
        /// Shows the row's pick icons.
        /// </summary>
        public bool IsenrollmentStatus { get; set; }

        /// <summary>
        /// Shows EnrollmentStatus on the row.
        /// </summary>
        public bool IsenrollmentStatusDisabled { get; set; }
        public bool IsSelected { get; set; }
        public bool IsCheckIconVisible => IsSelected;
        public bool IsAddIconVisible => !IsSelected;
        public Color DefaultFrameOutlineColor { get; set; }
        public Color CellBakgroundColor { get; set; }
        public Color CellItemTextColor { get; set; }
    }
}
