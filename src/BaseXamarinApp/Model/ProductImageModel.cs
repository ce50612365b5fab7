using Xamarin.Forms;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// One picture of a product's carousel.
    /// </summary>
    public class ProductImageModel
    {
        /// <summary>
        /// The picture's address, or the name of a bundled image such as "noimage.png".
        /// </summary>
        public string SourceImage { get; set; }

        public ImageSource ImageSource => SourceImage;
    }
}
