using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.SetupWizard.FirmwareUpgrade.Private
{
    /// <summary>
    /// Downloads the most recent firmware for the given model, id and current version, and returns
    /// the local file path.
    /// </summary>
    internal interface IFirmwareDownloadManager
    {
        /// <summary>
        /// Manages downloading the most recent firmware for a device.
        /// </summary>
        /// <param name="firmwareVersion">The current firmware version.</param>
        /// <param name="firmwareId">The firmware id.</param>
        /// <param name="modelName">The device model name.</param>
        /// <param name="ct">Cancellation Token.</param>
        /// <returns>The firmware path.</returns>
        Task<string> DownloadFirmwareAsync(string firmwareVersion, int firmwareId, string modelName, CancellationToken ct);
    }
}
