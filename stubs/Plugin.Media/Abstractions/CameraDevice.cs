// Stand-in for the Plugin.Media package, which NuGet does not serve here: which camera to open.
namespace Plugin.Media.Abstractions
{
    public enum CameraDevice
    {
        Rear,
        Front
    }
}
