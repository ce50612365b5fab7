// Stand-in for the Plugin.Media package, which NuGet does not serve here: the phone's photo
// gallery and camera.
using System.Threading.Tasks;

namespace Plugin.Media.Abstractions
{
    public interface IMedia
    {
        bool IsPickPhotoSupported { get; }

        Task<bool> Initialize();

        /// <summary>Answers null when no photo is picked.</summary>
        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null);

        /// <summary>Answers null when no photo is taken.</summary>
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
    }
}
