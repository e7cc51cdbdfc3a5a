using System;

namespace CameraCompanion.ApplicationStartup.Services
{
    /// <summary>
    /// A service started once when the application has initialized and disposed when it stops.
    /// </summary>
    public interface IAutoStartedPlugin : IDisposable
    {
        void Start();
    }
}
