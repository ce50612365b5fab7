// Stand-in for Xamarin.Essentials, whose served netstandard build throws off a device: a request
// to share a file with another app.
namespace Xamarin.Essentials
{
    public class ShareFileRequest
    {
        public string Title { get; set; }

        public ShareFile File { get; set; }
    }
}
