// The phone's photo library is its data folder: picking a photo sends the newest image there to
// the app as the platform code does ("ImageSelected" with the image's bytes). The phone has no
// camera.
using System.IO;
using System.Linq;
using BaseXamarinApp;
using Xamarin.Forms;

namespace Phone
{
    class Camera : CameraInterface
    {
        static readonly string[] imageExtensions = { ".jpg", ".jpeg", ".png" };
        readonly string _gallery;

        public Camera(string dataFolder)
        {
            _gallery = dataFolder;
        }

        public void LaunchCamera(FileFormatEnum imageType, string imageId)
        {
        }

        public void LaunchGallery(FileFormatEnum imageType, string imageId)
        {
            var photo = new DirectoryInfo(_gallery).GetFiles()
                .Where(f => imageExtensions.Contains(f.Extension.ToLowerInvariant()))
                .OrderByDescending(f => f.LastWriteTimeUtc)
                .FirstOrDefault();
            if (photo == null)
                return;
            var bytes = File.ReadAllBytes(photo.FullName);
            MessagingCenter.Send(bytes, "ImageSelected");
        }
    }
}
