using System.IO;
using System.Threading.Tasks;

namespace CameraCompanion.SetupWizard.FirmwareUpgrade.Private
{
    /// <summary>
    /// File operations for managing firmware.
    /// </summary>
    internal interface IFirmwareFileOperations
    {
        /// <summary>
        /// Removes invalid or old firmware files.
        /// </summary>
        /// <param name="modelName">The model name.</param>
        /// <param name="latestVersion">The latest version.</param>
        Task RemoveInvalidAndOldFilesAsync(string modelName, string latestVersion);

        /// <summary>
        /// Removes firmware file.
        /// </summary>
        /// <param name="firmwareId">The firmware id.</param>
        Task RemoveFileAsync(int firmwareId);

        /// <summary>
        /// Gets the firmware file path.
        /// </summary>
        /// <param name="firmwareId">The firmware id.</param>
        /// <param name="firmwareVersion">The firmware version.</param>
        /// <param name="modelName">The model name.</param>
        /// <returns>The firmware that path.</returns>
        string GetFirmwarePath(int firmwareId, string firmwareVersion, string modelName);

        /// <summary>
        /// Creates a firmware file.
        /// </summary>
        /// <param name="firmwarePath">The firmware path.</param>
        Stream CreateFirmwareFile(string firmwarePath);

        /// <summary>
        /// Open an existing firmware file.
        /// </summary>
        /// <param name="firmwarePath">The firmware path.</param>
        Stream OpenFirmwareFile(string firmwarePath);

        /// <summary>
        /// Rename firmware file.
        /// </summary>
        /// <param name="firmwarePath">The firmware file path.</param>
        /// <param name="newName">The new name.</param>
        Task<bool> RenameFirmwareFileAsync(string firmwarePath, string newName);

        /// <summary>
        /// Tries to retrieve the firmware path from the Firmware cache on IoC based on the firmware Id.
        /// </summary>
        /// <param name="firmwareId">The firmware Id.</param>
        /// <returns>Path if it exists; otherwise null.</returns>
        Task<string> TryGetFirmwarePathForIdAsync(int firmwareId);
    }
}
