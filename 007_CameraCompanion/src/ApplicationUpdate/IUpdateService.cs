using System;
using System.Threading.Tasks;

namespace CameraCompanion.ApplicationUpdate
{
    /// <summary>
    /// Checks for updates in the background and restarts the installed application.
    /// </summary>
    public interface IUpdateService : IDisposable
    {
        bool IsInstalledApp { get; }

        void Start();

        Task<bool> RestartAppWhenExitedAsync(params string[] additionalArguments);
    }
}
