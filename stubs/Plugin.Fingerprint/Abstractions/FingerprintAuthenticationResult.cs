// Stand-in for the Plugin.Fingerprint package, which NuGet does not serve here: the outcome of a
// fingerprint prompt.
namespace Plugin.Fingerprint.Abstractions
{
    public class FingerprintAuthenticationResult
    {
        public FingerprintAuthenticationResult(bool authenticated)
        {
            Authenticated = authenticated;
        }

        public bool Authenticated { get; }
    }
}
