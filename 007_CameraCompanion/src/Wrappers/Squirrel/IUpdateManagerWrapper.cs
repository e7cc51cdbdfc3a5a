/*
 * Wraps Squirrel's update manager: install and test-mode flags, app directories, Squirrel-aware
 * startup, restarting with extra arguments, and checking for and applying updates. The wrapper is
 * disposable.
 */
namespace CameraCompanion.Wrappers.Squirrel
{
    using System;
    using System.Threading.Tasks;

    public interface IUpdateManagerWrapper : IDisposable
    {
        bool IsInstalledApp { get; }
        string RootAppDirectory { get; }
        bool IsInTestMode { get; }
        string AppDirectory { get; }

        void InitializeSquirrelAwareApp();

        Task<bool> RestartAppWhenExitedAsync(params string[] additionalArguments);

        Task<bool> CheckForAndUpdateApplicationAsync();
    }
}
