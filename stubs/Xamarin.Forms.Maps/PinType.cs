// Stand-in for the Xamarin.Forms.Maps package, which NuGet does not serve here: what a pin marks.
namespace Xamarin.Forms.Maps
{
    public enum PinType
    {
        Place
    }
}
