// Stand-in for the Plugin.Media package, which NuGet does not serve here: the stand-in phone's
// gallery is a folder (GalleryFolder, set by the host), and picking a photo picks its newest image
// file. There is no camera, so taking a photo answers null, as a cancelled shot does.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public class MediaImplementation : IMedia
    {
        private static readonly string[] ImageExtensions = { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".webp", ".heic" };

        /// <summary>The gallery's folder; while it is unset, picking photos is not supported.</summary>
        public static string GalleryFolder { get; set; }

        public bool IsPickPhotoSupported => !string.IsNullOrEmpty(GalleryFolder);

        public Task<bool> Initialize()
        {
            return Task.FromResult(true);
        }

        /// <summary>Answers the newest image file of GalleryFolder, or null when it has none.</summary>
        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
        {
            var folder = GalleryFolder;
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
            {
                return Task.FromResult<MediaFile>(null);
            }
            var newest = new DirectoryInfo(folder).GetFiles()
                .Where(file => ImageExtensions.Contains(file.Extension, StringComparer.OrdinalIgnoreCase))
                .OrderByDescending(file => file.LastWriteTimeUtc)
                .ThenBy(file => file.Name, StringComparer.Ordinal)
                .FirstOrDefault();
            return Task.FromResult(newest == null ? null : new MediaFile(newest.FullName));
        }

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            return Task.FromResult<MediaFile>(null);
        }
    }
}
