using Xamarin.Forms;

namespace BaseXamarinApp
{
    /// <summary>
    /// Fixed colours that XAML reads through x:Static.
    /// </summary>
    public static class ColorUtility
    {
        /// <summary>
        /// Background of group headers and of the "Book Now" badge.
        /// </summary>
        public static Color TemplateIconBackgroundColor { get; } = Color.FromHex("#1F5F8B");

        /// <summary>
        /// Text on a TemplateIconBackgroundColor background.
        /// </summary>
        public static Color LabelTextColor { get; } = Color.White;

        /// <summary>
        /// Warnings and limits, such as a full class or a membership required.
        /// </summary>
        public static Color NotLoginErrorColor { get; } = Color.FromHex("#E32F2C");
    }
}
