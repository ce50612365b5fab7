namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A promotional banner of the business, shown in the rotating banner.
    /// </summary>
    public class MobileBannerImagesModel
    {
        /// <summary>
        /// The image's address.
        /// </summary>
        public string SourceImage { get; set; }
    }
}
