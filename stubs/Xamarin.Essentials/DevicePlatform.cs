// Stand-in for Xamarin.Essentials, whose served netstandard build throws off a device: the
// operating system a device runs.
namespace Xamarin.Essentials
{
    public enum DevicePlatform
    {
        Unknown,
        Android
    }
}
