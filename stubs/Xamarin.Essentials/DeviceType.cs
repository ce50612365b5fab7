// Stand-in for Xamarin.Essentials, whose served netstandard build throws off a device: whether
// the device is real hardware or an emulated one.
namespace Xamarin.Essentials
{
    public enum DeviceType
    {
        Unknown,
        Physical,
        Virtual
    }
}
