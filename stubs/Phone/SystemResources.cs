// The platform's system resources (the styles Device.Styles names); the stand-in has none of its own.
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
