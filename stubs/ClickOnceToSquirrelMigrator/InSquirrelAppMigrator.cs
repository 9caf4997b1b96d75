// Stand-in for ClickOnceToSquirrelMigrator's InSquirrelAppMigrator, which NuGet does not serve
// here. Only what StartupWindow.xaml.cs calls: Execute, run from the program once it is installed
// by Squirrel, which removes the ClickOnce shortcuts (<app name>.appref-ms) from the Start menu
// and the desktop so that only the new install's are left. The ClickOnce install itself is left
// in place.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace ClickOnceToSquirrelMigrator
{
    public class InSquirrelAppMigrator
    {
        private readonly string _appName;

        public InSquirrelAppMigrator(string appName)
        {
            _appName = appName;
        }

        public Task Execute() => Task.Run(() =>
        {
            var shortcut = _appName + ".appref-ms";
            var folders = new[] { Environment.SpecialFolder.Programs, Environment.SpecialFolder.DesktopDirectory }
                .Select(Environment.GetFolderPath)
                .Where(Directory.Exists);

            foreach (var folder in folders)
            {
                foreach (var file in Directory.EnumerateFiles(folder, shortcut, SearchOption.AllDirectories))
                {
                    File.Delete(file);
                }
            }
        });
    }
}
