namespace BaseXamarinApp.Model
{
    /// <summary>
    /// The business's card payment gateway.
    /// </summary>
    public class GateWayModel
    {
        /// <summary>
        /// The gateway's name; "No Result" when the business has none, and then no card is asked
        /// for.
        /// </summary>
        public string GateWay { get; set; }

        /// <summary>
        /// Short form of the gateway, sent as cardType when a saved card is deleted.
        /// </summary>
        public string GateWayShortForm { get; set; }
    }
}
