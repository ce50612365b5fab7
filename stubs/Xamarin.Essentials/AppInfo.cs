// Stand-in for Xamarin.Essentials, whose served netstandard build throws off a device: the
// installed app as the stand-in phone knows it, read from the entry assembly (the program that
// runs the app): its name, its name in lower case as the package name, its major.minor as the
// version and its build number as the build.
using System.Reflection;

namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        public static string Name => EntryName().Name ?? "App";

        public static string PackageName => Name.ToLowerInvariant();

        public static string VersionString => EntryName().Version?.ToString(2) ?? "1.0";

        public static string BuildString => EntryName().Version?.Build.ToString() ?? "1";

        private static AssemblyName EntryName()
        {
            return Assembly.GetEntryAssembly()?.GetName() ?? new AssemblyName();
        }
    }
}
