using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp
{
    /// <summary>
    /// Markup extension that is its own converter: turns a selection flag ("True"/"False", as
    /// bool or text) into the row's background colour.
    /// </summary>
    public class StringToColor : IMarkupExtension<IValueConverter>, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.Equals(value?.ToString(), "True", StringComparison.OrdinalIgnoreCase)
                ? Color.LightGray
                : Color.White;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public IValueConverter ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }
    }
}
