// Stand-in for the Plugin.Media package, which NuGet does not serve here: the entry point to the
// phone's media. A host may put another IMedia in Current.
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; set; } = new MediaImplementation();
    }
}
