// Stand-in for the Plugin.Media package, which NuGet does not serve here: the size a picked photo
// is asked in. Photos are handed over as they are here; the size is not applied.
namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        Small,
        Medium,
        Large,
        Full
    }
}
