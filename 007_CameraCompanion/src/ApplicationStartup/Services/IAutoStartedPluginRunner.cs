using System;

namespace CameraCompanion.ApplicationStartup.Services
{
    /// <summary>
    /// Starts every auto-started plugin once and disposes them all.
    /// </summary>
    public interface IAutoStartedPluginRunner : IDisposable
    {
        void Start();
    }
}
