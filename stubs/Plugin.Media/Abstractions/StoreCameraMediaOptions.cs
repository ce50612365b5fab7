// Stand-in for the Plugin.Media package, which NuGet does not serve here: how a photo is taken
// with the camera.
namespace Plugin.Media.Abstractions
{
    public class StoreCameraMediaOptions
    {
        public CameraDevice DefaultCamera { get; set; }
    }
}
