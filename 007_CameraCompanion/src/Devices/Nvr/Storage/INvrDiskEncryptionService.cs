using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.SetupWizard.Passphrase;

namespace CameraCompanion.Devices.Nvr.Storage
{
    /// <summary>
    /// Disk encryption setup on a recorder.
    /// </summary>
    internal interface INvrDiskEncryptionService
    {
        /// <summary>
        /// Will enable disk encryption and set the passphrase for an existing disk
        /// </summary>
        /// <param name="device">For setting passphrase and enabling encryption for an existing disk</param>
        /// <param name="diskEncryptionInformation">Credentials for the disk that should be encrypted</param>
        Task<bool> EncryptDiskAsync(Device device, DiskEncryptionInformation diskEncryptionInformation, CancellationToken ct);

        /// <summary>
        /// Returns indication if encryption needs to be enabled. But also checks if the device is configured. But even if configured there might still be need for encryption. 
        /// </summary>
        Task<bool> ShouldEnableEncryptionAsync(Device device, CancellationToken ct);

        /// <summary>
        /// One of the checks on the disk's state, done before encrypting it.
        /// </summary>
        Task<bool> DiskNeedsToBeConfiguredAsync(Device device, CancellationToken ct);

        /// <summary>
        /// Checks whether the disk still has to be mounted.
        /// </summary>
        Task<bool> DiskNeedsToBeMountedAsync(Device device, CancellationToken ct);

        /// <summary>
        /// Check this before EncryptDiskAsync.
        /// </summary>
        Task<bool> DiskSupportsEncryptionAsync(Device device, CancellationToken ct);
    }
}
