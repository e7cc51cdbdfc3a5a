using Common.FileSystem;
using Common.Settings;
using Common.Telemetry;
using NorraRia.CloudBridge;
using NorraRia.ProcessHelper;
using Telvonex.Core.Logging;
using Telvonex.Core.Text;

namespace CameraCompanion.ApplicationUtilities
{
    /// <summary>
    /// Runs the first-time setup.
    /// </summary>
    internal interface IInitialSetupService
    {
        InitialSetupResult Run();
    }
}
