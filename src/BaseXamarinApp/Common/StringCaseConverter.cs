using System;
using System.Globalization;
using Xamarin.Forms;

namespace BaseXamarinApp.Common
{
    /// <summary>
    /// Changes the case of a text. The converter parameter says how: "TC" gives title case
    /// ("GIFT CARDS" and "gift cards" both become "Gift Cards"), "ToUpper" gives upper case; any
    /// other parameter leaves the text as it is.
    /// </summary>
    public class StringCaseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string text = value as string;
            if (text == null)
                return value;

            switch (parameter as string)
            {
                case "TC":
                    return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(text.ToLower());
                case "ToUpper":
                    return text.ToUpper();
                default:
                    return text;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
