// Stand-in for the Plugin.Fingerprint package, which NuGet does not serve here: the entry point to
// the phone's fingerprint sensor.
namespace Plugin.Fingerprint
{
    public static class CrossFingerprint
    {
        public static FingerprintImplementation Current { get; } = new FingerprintImplementation();
    }
}
