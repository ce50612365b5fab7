using System;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp
{
    /// <summary>
    /// Loads an image embedded in the assembly of Type. Source is relative to Type's namespace:
    /// "images.downArrow.png" with Type IInputBootstrap loads "BaseXamarinApp.images.downArrow.png".
    /// </summary>
    [ContentProperty(nameof(Source))]
    public class ImageResourceExtension : IMarkupExtension<ImageSource>
    {
        public string Source { get; set; }

        public Type Type { get; set; }

        public ImageSource ProvideValue(IServiceProvider serviceProvider)
        {
            if (Source == null)
                return null;

            return ImageSource.FromResource(Type.Namespace + "." + Source, Type.GetTypeInfo().Assembly);
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }
    }
}
