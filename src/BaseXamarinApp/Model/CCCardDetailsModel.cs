namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A card on file, as listed on the card details page.
    /// </summary>
    public class CCCardDetailsModel
    {
        public string CardId { get; set; }
        public string CardHoldersName { get; set; }

        /// <summary>
        /// Shown as text, e.g. "Yes".
        /// </summary>
        public string DefaultCard { get; set; }

        /// <summary>
        /// The masked number as shown.
        /// </summary>
        public string CardNumber { get; set; }

        public string ExpiryDate { get; set; }
    }
}
