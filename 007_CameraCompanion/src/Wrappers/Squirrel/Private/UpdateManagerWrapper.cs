/*
 * Adapts the update library's UpdateManager and app event handling to an interface. The update
 * source is fixed at construction, and a non-null source alone sets test mode.
 * InitializeSquirrelAwareApp sets the process's app user model ID and logs install, update and
 * uninstall events. The restart and update calls log any exception and report it as false.
 */
namespace CameraCompanion.Wrappers.Squirrel.Private
{
    using System;
    using System.Threading.Tasks;
    using global::Common.Settings;
    using global::Squirrel;
    using Telvonex.Core.Logging;

    /// <summary>
    /// Wraps Squirrel's update manager. An update source given on the command line (--updateUrl)
    /// puts the updater in test mode.
    /// </summary>
    internal class UpdateManagerWrapper : IUpdateManagerWrapper
    {
        private const string AppUserModelId = "com.squirrel.RalreNor.RalreNor";

        private readonly UpdateManager updateManager;

        /// <summary>
        /// Takes the source from the command line; it is null when none was given, which leaves
        /// test mode off.
        /// </summary>
        public UpdateManagerWrapper()
            : this(ApplicationArguments.UpdateUrlOrPath)
        {
        }

        public UpdateManagerWrapper(string updateUrlOrPath)
        {
            IsInTestMode = updateUrlOrPath != null;
            updateManager = new UpdateManager(updateUrlOrPath);
        }

        public bool IsInstalledApp => updateManager.IsInstalledApp;

        public string RootAppDirectory => updateManager.RootAppDirectory;

        public bool IsInTestMode { get; }

        public string AppDirectory => updateManager.AppDirectory;

        public void InitializeSquirrelAwareApp()
        {
            NativeMethods.SetCurrentProcessExplicitAppUserModelID(AppUserModelId);
            SquirrelAwareApp.HandleEvents(
                onInitialInstall: v => Log.Info("Installed version {0}", v),
                onAppUpdate: v => Log.Info("Updated to version {0}", v),
                onAppUninstall: v => Log.Info("Uninstalling version {0}", v));
        }

        public async Task<bool> RestartAppWhenExitedAsync(params string[] additionalArguments)
        {
            try
            {
                // The extra arguments are joined with single spaces into one string, e.g. "a" and
                // "b" become "a b". True means the restart was requested without an exception.
                await UpdateManager.RestartAppWhenExited(null, string.Join(" ", additionalArguments));
                return true;
            }
            catch (Exception e)
            {
                Log.Error($"Could not restart the application: {e}");
                return false;
            }
        }

        public async Task<bool> CheckForAndUpdateApplicationAsync()
        {
            try
            {
                ReleaseEntry release = await updateManager.UpdateApp();
                // True only when UpdateApp returned a release entry; any exception is logged and
                // reads as false.
                return release != null;
            }
            catch (Exception e)
            {
                Log.Error($"Checking for updates failed: {e}");
                return false;
            }
        }

        public void Dispose()
        {
            updateManager.Dispose();
        }
    }
}
