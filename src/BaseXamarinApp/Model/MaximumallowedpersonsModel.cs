namespace BaseXamarinApp.Model
{
    /// <summary>
    /// How many additional persons may come along on a booking of a service. The pages use the
    /// last entry of the answer.
    /// </summary>
    public class MaximumallowedpersonsModel
    {
        /// <summary>
        /// When set, the booking asks how many additional persons come.
        /// </summary>
        public bool AdditionalPersonsAllowed { get; set; }

        /// <summary>
        /// The most additional persons; the picker offers 0 up to it.
        /// </summary>
        public int MaxPersonsAllowed { get; set; }

        /// <summary>
        /// The question shown above the picker.
        /// </summary>
        public string AdditionalCustomerOnlineText { get; set; }
    }
}
