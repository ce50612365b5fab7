namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A module tile with a bundled icon.
    /// </summary>
    public class FeatureModel
    {
        public string Name { get; set; }
        public string Details { get; set; }

        /// <summary>
        /// File name of a bundled image, e.g. "classesIcon.png".
        /// </summary>
        public string SourceImage { get; set; }
    }
}
