// Stand-in for Xamarin.Essentials, whose served netstandard build throws off a device: a file to
// share.
namespace Xamarin.Essentials
{
    public class ShareFile
    {
        public ShareFile(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }
    }
}
