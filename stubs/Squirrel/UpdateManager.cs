// Stand-in for Squirrel's UpdateManager, UpdateInfo and ReleaseEntry, which NuGet does not serve
// here. Only what 002_Apollo calls (App.xaml.cs, Constants.cs, StartupWindow.xaml.cs). The update
// path is a folder or a file URL; its release list (the folder's RELEASES file, or the file
// itself) has one release per line, the package file name ending in
// "-<version>[-full|-delta].nupkg", for example "A1B2 Apollo-1.4.0-full.nupkg 1024". Releases
// newer than the running program are reported; downloading only checks that their packages are
// there, and nothing is installed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Squirrel
{
    public class ReleaseEntry
    {
        private static readonly Regex PackageName =
            new Regex(@"(?<file>\S*?-(?<version>\d+(\.\d+){1,3})(-full|-delta)?\.nupkg)", RegexOptions.IgnoreCase);

        internal ReleaseEntry(Version version, string filename)
        {
            Version = version;
            Filename = filename;
        }

        public Version Version { get; }

        /// <summary>The package file, in the folder of the release list; null for the running program.</summary>
        internal string Filename { get; }

        internal static ReleaseEntry Parse(string line)
        {
            var match = PackageName.Match(line);
            if (!match.Success) throw new FormatException("No release package named in: " + line);

            return new ReleaseEntry(Version.Parse(match.Groups["version"].Value), match.Groups["file"].Value);
        }
    }

    public class UpdateInfo
    {
        internal UpdateInfo(ReleaseEntry current, List<ReleaseEntry> newer)
        {
            CurrentlyInstalledVersion = current;
            ReleasesToApply = newer;
            FutureReleaseEntry = newer.LastOrDefault() ?? current;
        }

        public ReleaseEntry CurrentlyInstalledVersion { get; }

        /// <summary>The newest release, or the running one when nothing is newer.</summary>
        public ReleaseEntry FutureReleaseEntry { get; }

        /// <summary>The releases newer than the running one, oldest first.</summary>
        public List<ReleaseEntry> ReleasesToApply { get; }
    }

    public sealed class UpdateManager : IDisposable
    {
        private readonly string _updatePath;

        public UpdateManager(string urlOrPath)
        {
            _updatePath = urlOrPath;
        }

        /// <summary>The per-user folder programs are installed under, or null where the system has none.</summary>
        public static string GetLocalAppDataDirectory()
        {
            var folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            return string.IsNullOrEmpty(folder) ? null : folder;
        }

        public async Task<UpdateInfo> CheckForUpdate()
        {
            var current = new ReleaseEntry(Assembly.GetEntryAssembly()?.GetName().Version ?? new Version(0, 0), null);
            var lines = await File.ReadAllLinesAsync(ReleaseListPath());
            var newer = lines.Where(line => !string.IsNullOrWhiteSpace(line))
                .Select(ReleaseEntry.Parse)
                .Where(release => release.Version > current.Version)
                .OrderBy(release => release.Version)
                .ToList();
            return new UpdateInfo(current, newer);
        }

        /// <summary>Fails when a package named in the release list is not beside it.</summary>
        public Task DownloadReleases(IEnumerable<ReleaseEntry> releasesToDownload, Action<int> progress = null)
        {
            var releases = releasesToDownload.ToList();
            var folder = Path.GetDirectoryName(ReleaseListPath());
            for (var i = 0; i < releases.Count; i++)
            {
                var package = Path.Combine(folder, releases[i].Filename);
                if (!File.Exists(package)) throw new FileNotFoundException("Release package not found.", package);
                progress?.Invoke(100 * (i + 1) / releases.Count);
            }

            progress?.Invoke(100);
            return Task.CompletedTask;
        }

        /// <summary>Installs nothing: this stand-in has no installer to hand the packages to.</summary>
        public Task ApplyReleases(UpdateInfo updateInfo, Action<int> progress = null)
        {
            progress?.Invoke(100);
            return Task.CompletedTask;
        }

        public void Dispose()
        {
        }

        private string ReleaseListPath()
        {
            var path = _updatePath;
            if (Uri.TryCreate(path, UriKind.Absolute, out var uri))
            {
                if (!uri.IsFile) throw new NotSupportedException("Only a folder or a file URL can be read for updates: " + path);
                path = uri.LocalPath;
            }

            return Directory.Exists(path) ? Path.Combine(path, "RELEASES") : path;
        }
    }
}
