// Stand-in for the Plugin.LatestVersion package, which NuGet does not serve here: the entry point
// to the app store's version check.
namespace Plugin.LatestVersion
{
    public static class CrossLatestVersion
    {
        public static LatestVersionImplementation Current { get; } = new LatestVersionImplementation();
    }
}
