namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A free evening slot of one day. The slot page shows DisplaySlotName on the slot's button and
    /// keeps SlotName as the button's AutomationId.
    /// </summary>
    public class EveningSlotModel
    {
        public string SlotName { get; set; }
        public string DisplaySlotName { get; set; }
    }
}
