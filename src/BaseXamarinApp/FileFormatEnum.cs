namespace BaseXamarinApp
{
    /// <summary>
    /// The file format in which CameraInterface saves a taken or picked picture.
    /// </summary>
    public enum FileFormatEnum
    {
        JPEG
    }
}
