using SQLite;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// SQLite row holding a customer's profile photo, kept on the phone only.
    /// </summary>
    public class ProfileImageModel
    {
        /// <summary>
        /// One row per customer: the profile page deletes the customer's row before inserting a
        /// new one.
        /// </summary>
        [PrimaryKey]
        public string CustomerId { get; set; }

        /// <summary>
        /// The image file's bytes.
        /// </summary>
        public byte[] Content { get; set; }
    }
}
