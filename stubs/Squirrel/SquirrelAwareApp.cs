// Stand-in for Squirrel's install-event hook: the installer starts the app with one of these
// arguments and the version; the matching callback runs and the app exits.
using System;

namespace Squirrel
{
    public static class SquirrelAwareApp
    {
        public static void HandleEvents(Action<Version> onInitialInstall = null, Action<Version> onAppUpdate = null,
                                        Action<Version> onAppObsoleted = null, Action<Version> onAppUninstall = null)
        {
            string[] args = Environment.GetCommandLineArgs();
            if (args.Length < 3 || !Version.TryParse(args[2], out Version version))
            {
                return;
            }

            Action<Version> handler = args[1] switch
            {
                "--squirrel-install" => onInitialInstall,
                "--squirrel-updated" => onAppUpdate,
                "--squirrel-obsolete" => onAppObsoleted,
                "--squirrel-uninstall" => onAppUninstall,
                _ => null
            };

            if (handler == null && !args[1].StartsWith("--squirrel-", StringComparison.Ordinal))
            {
                return;
            }

            handler?.Invoke(version);
            Environment.Exit(0);
        }
    }
}
