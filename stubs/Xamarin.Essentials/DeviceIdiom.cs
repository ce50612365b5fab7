// Stand-in for Xamarin.Essentials, whose served netstandard build throws off a device: the kind
// of device (phone, tablet, ...).
namespace Xamarin.Essentials
{
    public enum DeviceIdiom
    {
        Unknown,
        Phone
    }
}
