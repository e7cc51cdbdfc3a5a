/*
 * Declares creating a user on a device by serial number, returning a NetworkCredential wrapped in
 * a ServiceResponse, and removing such users for a site and serial number.
 */
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Common.Service;
using Common;

namespace CameraCompanion.OfflineMode.Private.OfflineSites.OfflineCredentials
{
    /// <summary>
    /// Service that creates temporary device credentials.
    /// </summary>
    internal interface IOfflineDeviceCredentialService
    {
        Task<ServiceResponse<NetworkCredential>> CreateUserOnDeviceAsync(SerialNumber serialNumber, CancellationToken ct);
     
        /// <summary>
        /// Removal also takes the site id and reports a plain bool rather than a ServiceResponse.
        /// </summary>
        Task<bool> RemoveUserOnDevicesAsync(string siteId, SerialNumber serialNumber, CancellationToken ct);
    }
}
