using Xamarin.Forms;

namespace BaseXamarinApp.Common
{
    /// <summary>
    /// A Picker that shows an image at its end, such as a drop-down arrow; the platform draws it.
    /// </summary>
    public class CustomPicker : Picker
    {
        public static readonly BindableProperty ImageProperty =
            BindableProperty.Create(nameof(Image), typeof(string), typeof(CustomPicker), string.Empty);

        /// <summary>
        /// The image's file name in the app's resources, e.g. "ic_arrow_drop_down".
        /// </summary>
        public string Image
        {
            get { return (string)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }
    }
}
