// Stand-in for the Xamarin.Forms.Maps package, which NuGet does not serve here: a labelled marker
// on a map.
namespace Xamarin.Forms.Maps
{
    public class Pin
    {
        public PinType Type { get; set; }

        public Position Position { get; set; }

        public string Label { get; set; }
    }
}
