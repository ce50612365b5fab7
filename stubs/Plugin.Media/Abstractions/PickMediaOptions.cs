// Stand-in for the Plugin.Media package, which NuGet does not serve here: how a photo is picked
// from the gallery.
namespace Plugin.Media.Abstractions
{
    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; }
    }
}
