namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A free afternoon slot of one day. The slot page shows DisplaySlotName on the slot's button and
    /// keeps SlotName as the button's AutomationId.
    /// </summary>
    public class AfternoonSlotModel
    {
        public string SlotName { get; set; }
        public string DisplaySlotName { get; set; }
    }
}
