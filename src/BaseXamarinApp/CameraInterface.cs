namespace BaseXamarinApp
{
    /// <summary>
    /// The phone's camera and photo gallery, asked for through DependencyService. The picture is
    /// saved under the given file name; the calls return before the user has chosen.
    /// </summary>
    public interface CameraInterface
    {
        void LaunchCamera(FileFormatEnum imageType, string imageId);

        void LaunchGallery(FileFormatEnum imageType, string imageId);
    }
}
