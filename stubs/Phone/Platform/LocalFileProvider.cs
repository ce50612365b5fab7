// Saves a downloaded file in the phone's Downloads folder, in its data folder.
using System.IO;
using System.Threading.Tasks;
using BaseXamarinApp;

namespace Phone
{
    class LocalFileProvider : ILocalFileProvider
    {
        readonly string _downloads;

        public LocalFileProvider(string dataFolder)
        {
            _downloads = Path.Combine(dataFolder, "Downloads");
        }

        public async Task<string> SaveFileToDisk(Stream stream, string fileName)
        {
            Directory.CreateDirectory(_downloads);
            var path = Path.Combine(_downloads, fileName);
            using (var file = File.Create(path))
                await stream.CopyToAsync(file);
            return path;
        }
    }
}
