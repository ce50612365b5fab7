namespace BaseXamarinApp.Model
{
    /// <summary>
    /// One free slot of a day.
    /// </summary>
    public class CommonSlotModel
    {
        /// <summary>
        /// The button's text, e.g. "09:30 AM".
        /// </summary>
        public string DisplaySlotName { get; set; }

        /// <summary>
        /// Identifies the slot among those loaded. It is also a time of day: after the date it
        /// becomes the cart line's APISlotName.
        /// </summary>
        public string SlotName { get; set; }

        /// <summary>
        /// The slot's time as the portal reads it back: the requestedSlot of the slot check and
        /// the lastSlot that asks for the next batch.
        /// </summary>
        public string ActualSlot { get; set; }

        public string ResourceId { get; set; }
        public string ResourceName { get; set; }
    }
}
