// Stand-in for the Xamarin.Forms.Maps package, which NuGet does not serve here: how a map is
// drawn.
namespace Xamarin.Forms.Maps
{
    public enum MapType
    {
        Street
    }
}
