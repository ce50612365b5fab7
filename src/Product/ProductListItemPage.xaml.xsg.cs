/*
 * Builds a product list item view: an absolute layout holding one fixed-size image, centered and
 * bound to the item's ImageSource.
 */
namespace BaseXamarinApp.Views.Product {
    using Xamarin.Forms;
    
    
    public partial class ProductListItemPage : Xamarin.Forms.ContentPage {

        internal object LoadDataTemplate() {
            var layout = new Xamarin.Forms.AbsoluteLayout {
                HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand
            };
            var image = new Xamarin.Forms.Image {
                Aspect = Xamarin.Forms.Aspect.Fill,
                IsOpaque = true
            };
            Xamarin.Forms.AbsoluteLayout.SetLayoutFlags(image, Xamarin.Forms.AbsoluteLayoutFlags.PositionProportional);
            // Only position is proportional, so 0.5,0.5 centers the image while 220 by 220 stays
            // in absolute device-independent units.
            Xamarin.Forms.AbsoluteLayout.SetLayoutBounds(image, new Xamarin.Forms.Rectangle(0.5, 0.5, 220d, 220d));
            image.SetBinding(Xamarin.Forms.Image.SourceProperty, "ImageSource");
            layout.Children.Add(image);
            return layout;
        }
    }
}
