/*
 * Creates a random viewer-level account on a camera for offline access, and later deletes the
 * account recorded for that camera. CreateUserOnDeviceAsync goes ahead only when the serial number
 * is in the cloud bridge cache. It then builds a fresh username and password and sends them to the
 * device through the device user service. RemoveUserOnDevicesAsync reads the stored username from
 * the offline site cache and removes that user from the device. Both methods turn a VapixException
 * into a failed result, while any other exception reaches the caller.
 */
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using Telvonex.Vapix.Users;
using Common.Security;
using Common;
using CameraCompanion.NorraRia.CloudBridge;
using CameraCompanion.Common.Service;
using CameraCompanion.Devices.Users;
using CameraCompanion.Devices;
using CameraCompanion.OfflineMode.Private.OfflineSites.Model;
using System;
using System.Net;
using System.Threading.Tasks;
using System.Globalization;
using System.Threading;

namespace CameraCompanion.OfflineMode.Private.OfflineSites.OfflineCredentials
{
    internal class OfflineDeviceCredentialService : IOfflineDeviceCredentialService
    {
        /// <summary>
        /// The username is cut from a 32-digit GUID string, so this value must stay at or below 32
        /// or Substring throws.
        /// </summary>
        private const int UsernameLength = 14;
        /// <summary>
        /// Passed to the password generator as the total length, with the next constant as the
        /// count of non-alphanumeric characters.
        /// </summary>
        private const int PasswordLength = 32;
        private const int PasswordNonAlphanumericCount = 8;

        private readonly IDeviceFactory deviceFactory;
        private readonly IDeviceUserService deviceUserService;
        private readonly ISecurePasswordGenerator securePasswordGenerator;
        private readonly IOfflineSiteCache offlineSiteCache;
        private readonly ICloudBridgeCache cloudBridgeCache;

        public OfflineDeviceCredentialService(
            IDeviceFactory deviceFactory,
            IDeviceUserService deviceUserService,
            ISecurePasswordGenerator securePasswordGenerator,
            IOfflineSiteCache offlineSiteCache, 
            ICloudBridgeCache cloudBridgeCache)
        {
            this.deviceFactory = deviceFactory;
            this.deviceUserService = deviceUserService;
            this.securePasswordGenerator = securePasswordGenerator;
            this.offlineSiteCache = offlineSiteCache;
            this.cloudBridgeCache = cloudBridgeCache;
        }

        public async Task<ServiceResponse<NetworkCredential>> CreateUserOnDeviceAsync(SerialNumber serialNumber, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace((string)serialNumber);

            // Only the presence of the device in the cloud bridge cache matters; the cached value
            // is discarded. A missing device fails before anything is sent to the camera.
            if(!cloudBridgeCache.TryGet(serialNumber, out var _))
            {
                Log.Info($"Device {serialNumber} not available in cloud bridge, unable to create user.");
                return ServiceResponse<NetworkCredential>.FailedResponse;
            }

            var device = deviceFactory.Create(serialNumber);
            var username = GenerateUsername();
            var password = securePasswordGenerator.CreateSecurePassword(PasswordLength, PasswordNonAlphanumericCount);
            // The credential is generated anew on every call and is not stored here, so the caller
            // must keep the returned value to use or remove the account later.
            var credential = new NetworkCredential(username, password);

            try
            {
                // The success response is built only after the device call completes, so a
                // cancelled or thrown call never hands back an unusable credential.
                await deviceUserService.AddOrUpdateUserAsync(device, credential, UserGroup.ViewerActiveControl, ct);

                return new ServiceResponse<NetworkCredential>(credential);
            }
            catch (VapixException e)
            {
                // Only VapixException is caught here; cancellation and other exceptions propagate
                // to the caller.
                Log.Warn($"Failed to create user on device {device.SerialNumber}. Exception: {e}");
            }

            return ServiceResponse<NetworkCredential>.FailedResponse;
        }

        public async Task<bool> RemoveUserOnDevicesAsync(string siteId, SerialNumber serialNumber, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(siteId);
            Parameter.RequiresNotNullOrWhiteSpace((string)serialNumber);

            // The username to delete comes from the cached offline record, not from the device, so
            // a user missing from the cache cannot be removed here.
            var response = await offlineSiteCache.TryGetDeviceAsync(siteId, serialNumber);
            if (!response.TryGetResult(out var offlineDevice))
            {
                Log.Info($"Unable to find device {serialNumber} in cache.");
                return false;
            }

            // A blank username means no offline account was recorded, so this counts as success
            // because there is nothing to remove.
            if (string.IsNullOrWhiteSpace(offlineDevice.Username))
            {
                Log.Info($"No offline user configured for {offlineDevice.SerialNumber}.");
                return true;
            }

            var device = deviceFactory.Create(serialNumber);

            try
            {
                await deviceUserService.RemoveUserAsync(device, offlineDevice.Username, ct);
                return true;
            }
            catch (VapixException e)
            {
                Log.Warn($"Failed to remove user {offlineDevice.Username} on device {device}. Exception: {e}");
                return false;
            }
        }

        /// <summary>
        /// The "N" format gives 32 hex digits with no hyphens, and the first 14 become the name,
        /// for example "3f2504e04f8941d3" becomes "3f2504e04f8941".
        /// </summary>
        private static string GenerateUsername() => 
            Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture).Substring(0, UsernameLength);
    }
}
