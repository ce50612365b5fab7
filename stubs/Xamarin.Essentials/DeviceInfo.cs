// Stand-in for Xamarin.Essentials, whose served netstandard build throws off a device: the
// stand-in phone describes itself as a virtual Android phone.
namespace Xamarin.Essentials
{
    public static class DeviceInfo
    {
        public static string Model => "Stand-in phone";

        public static string Manufacturer => "Stand-in";

        public static string Name => "Stand-in phone";

        public static string VersionString => "13";

        public static DevicePlatform Platform => DevicePlatform.Android;

        public static DeviceIdiom Idiom => DeviceIdiom.Phone;

        public static DeviceType DeviceType => DeviceType.Virtual;
    }
}
