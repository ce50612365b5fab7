namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A mobile carrier of the edit-profile picker; CarrierId is what the profile stores and what
    /// is sent back as carrier.
    /// </summary>
    public class CarrierModel
    {
        public string CarrierId { get; set; }
    }
}
