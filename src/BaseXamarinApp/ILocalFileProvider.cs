using System.IO;
using System.Threading.Tasks;

namespace BaseXamarinApp
{
    /// <summary>
    /// The phone's file storage, asked for through DependencyService.
    /// </summary>
    public interface ILocalFileProvider
    {
        /// <summary>
        /// Writes the stream to a file of that name in the phone's storage and returns the full
        /// path of the written file.
        /// </summary>
        Task<string> SaveFileToDisk(Stream stream, string fileName);
    }
}
