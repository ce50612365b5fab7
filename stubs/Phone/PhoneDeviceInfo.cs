// The screen of the stand-in phone, as Device.Info reports it.
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    class PhoneDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => 3;
    }
}
