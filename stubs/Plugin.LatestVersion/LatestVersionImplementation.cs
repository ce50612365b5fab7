// Stand-in for the Plugin.LatestVersion package, which NuGet does not serve here: there is no app
// store here, so the installed version is the latest one. The installed version is the entry
// assembly's major.minor ("1.0" when there is none), a form Convert.ToDouble reads.
using System.Reflection;
using System.Threading.Tasks;

namespace Plugin.LatestVersion
{
    public class LatestVersionImplementation
    {
        public string InstalledVersionNumber => Assembly.GetEntryAssembly()?.GetName().Version?.ToString(2) ?? "1.0";

        public Task<bool> IsUsingLatestVersion()
        {
            return Task.FromResult(true);
        }

        public Task<string> GetLatestVersionNumber()
        {
            return Task.FromResult(InstalledVersionNumber);
        }

        public Task OpenAppInStore()
        {
            return Task.CompletedTask;
        }
    }
}
