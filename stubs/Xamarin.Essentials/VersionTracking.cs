// Stand-in for Xamarin.Essentials, whose served netstandard build throws off a device: keeps the
// history of the app's versions and builds (from AppInfo) launched on the phone, each listed once
// in the order first launched. The history is kept in the file "versiontracking.txt" of Folder,
// which the host sets to the phone's data folder; while Folder is unset it is kept in memory.
// Track() reads the history, notes the current version and build, and saves it; the properties
// answer for the last Track() (made on first use if the app has not called it).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Xamarin.Essentials
{
    public static class VersionTracking
    {
        private const string FileName = "versiontracking.txt";

        private const string VersionPrefix = "version ";

        private const string BuildPrefix = "build ";

        private static readonly object Gate = new object();

        private static List<string> _memoryVersions = new List<string>();

        private static List<string> _memoryBuilds = new List<string>();

        private static bool _tracked;

        private static List<string> _versions = new List<string>();

        private static List<string> _builds = new List<string>();

        private static bool _isFirstLaunchEver;

        private static bool _isFirstLaunchForCurrentVersion;

        private static bool _isFirstLaunchForCurrentBuild;

        /// <summary>The folder of the history file; null keeps the history in memory.</summary>
        public static string Folder { get; set; }

        public static bool IsFirstLaunchEver => Tracked(() => _isFirstLaunchEver);

        public static bool IsFirstLaunchForCurrentVersion => Tracked(() => _isFirstLaunchForCurrentVersion);

        public static bool IsFirstLaunchForCurrentBuild => Tracked(() => _isFirstLaunchForCurrentBuild);

        public static string CurrentVersion => AppInfo.VersionString;

        public static string CurrentBuild => AppInfo.BuildString;

        /// <summary>The version launched before the current one was first launched, or null.</summary>
        public static string PreviousVersion => Tracked(() => Previous(_versions, CurrentVersion));

        /// <summary>The build launched before the current one was first launched, or null.</summary>
        public static string PreviousBuild => Tracked(() => Previous(_builds, CurrentBuild));

        public static string FirstInstalledVersion => Tracked(() => _versions.FirstOrDefault());

        public static string FirstInstalledBuild => Tracked(() => _builds.FirstOrDefault());

        public static IEnumerable<string> VersionHistory => Tracked(() => _versions.ToArray());

        public static IEnumerable<string> BuildHistory => Tracked(() => _builds.ToArray());

        public static void Track()
        {
            lock (Gate)
            {
                var versions = new List<string>();
                var builds = new List<string>();
                Load(versions, builds);

                var currentVersion = CurrentVersion;
                var currentBuild = CurrentBuild;
                _isFirstLaunchEver = versions.Count == 0 && builds.Count == 0;
                _isFirstLaunchForCurrentVersion = !versions.Contains(currentVersion);
                _isFirstLaunchForCurrentBuild = !builds.Contains(currentBuild);
                if (_isFirstLaunchForCurrentVersion)
                {
                    versions.Add(currentVersion);
                }
                if (_isFirstLaunchForCurrentBuild)
                {
                    builds.Add(currentBuild);
                }

                Save(versions, builds);
                _versions = versions;
                _builds = builds;
                _tracked = true;
            }
        }

        private static T Tracked<T>(Func<T> answer)
        {
            lock (Gate)
            {
                if (!_tracked)
                {
                    Track();
                }
                return answer();
            }
        }

        private static string Previous(List<string> history, string current)
        {
            var index = history.IndexOf(current);
            return index > 0 ? history[index - 1] : null;
        }

        // One line per entry, in order: "version <v>" or "build <b>".
        private static void Load(List<string> versions, List<string> builds)
        {
            if (string.IsNullOrEmpty(Folder))
            {
                versions.AddRange(_memoryVersions);
                builds.AddRange(_memoryBuilds);
                return;
            }
            var path = Path.Combine(Folder, FileName);
            if (!File.Exists(path))
            {
                return;
            }
            foreach (var line in File.ReadAllLines(path))
            {
                if (line.StartsWith(VersionPrefix, StringComparison.Ordinal))
                {
                    versions.Add(line.Substring(VersionPrefix.Length));
                }
                else if (line.StartsWith(BuildPrefix, StringComparison.Ordinal))
                {
                    builds.Add(line.Substring(BuildPrefix.Length));
                }
            }
        }

        private static void Save(List<string> versions, List<string> builds)
        {
            if (string.IsNullOrEmpty(Folder))
            {
                _memoryVersions = new List<string>(versions);
                _memoryBuilds = new List<string>(builds);
                return;
            }
            Directory.CreateDirectory(Folder);
            File.WriteAllLines(Path.Combine(Folder, FileName),
                versions.Select(version => VersionPrefix + version).Concat(builds.Select(build => BuildPrefix + build)));
        }
    }
}
