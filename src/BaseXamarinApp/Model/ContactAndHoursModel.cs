using System.Collections.Generic;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// The business's contact and hours page: a picture, an about text and one entry per
    /// location.
    /// </summary>
    public class ContactAndHoursModel
    {
        /// <summary>
        /// The picture's address.
        /// </summary>
        public string Image { get; set; }

        public string AboutUs { get; set; }
        public List<LocationDetailModel> LocationDetailList { get; set; }
    }
}
