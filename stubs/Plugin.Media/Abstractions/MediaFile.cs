// Stand-in for the Plugin.Media package, which NuGet does not serve here: a photo file picked or
// taken. Each GetStream call opens the file afresh; Dispose leaves the file and the streams
// already handed out alone, and later GetStream calls throw ObjectDisposedException.
using System;
using System.IO;

namespace Plugin.Media.Abstractions
{
    public class MediaFile : IDisposable
    {
        private bool _disposed;

        public MediaFile(string path)
        {
            Path = path ?? throw new ArgumentNullException(nameof(path));
        }

        public string Path { get; }

        public Stream GetStream()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(nameof(MediaFile));
            }
            return new FileStream(Path, FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        public void Dispose()
        {
            _disposed = true;
        }
    }
}
