namespace BaseXamarinApp
{
    /// <summary>
    /// Marker type: XAML hands it to ImageResourceExtension to name the app's assembly and root
    /// namespace.
    /// </summary>
    public interface IInputBootstrap
    {
    }
}
