namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A bundled banner image, shown when the portal has no banners.
    /// </summary>
    public class ImageCollectionModel
    {
        public int Id { get; set; }
        public string DisplayName { get; set; }
        public string Details { get; set; }

        /// <summary>
        /// File name of a bundled image.
        /// </summary>
        public string SourceImage { get; set; }
    }
}
