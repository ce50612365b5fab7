using System;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A slot the customer picked; kept on the device only.
    /// </summary>
    public class SelectedSlotsModel
    {
        public DateTime SelectedDate { get; set; }

        /// <summary>
        /// The slot button's text.
        /// </summary>
        public string SelectedSlot { get; set; }

        /// <summary>
        /// The key the slot pages toggle a slot by: the date and the button text, "$", then the
        /// date and the slot's SlotName, each date as "ddd, dd MMM yyyy" followed by " , ". Each
        /// part is read back as a date and time: the first becomes the cart line's Slot, the
        /// second its APISlotName.
        /// </summary>
        public string SelectedDateSlot { get; set; }

        public string ResourceId { get; set; }
        public string ResourceName { get; set; }

        /// <summary>
        /// The slot's CommonSlotModel.ActualSlot.
        /// </summary>
        public string ActualSlot { get; set; }
    }
}
