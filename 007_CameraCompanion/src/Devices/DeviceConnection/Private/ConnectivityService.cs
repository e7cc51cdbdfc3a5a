/*
 * Probes a device and classifies the outcome as Ok, invalid credentials, untrusted certificate or
 * no contact. PritaRo products are checked by making a real API call: the basic device information
 * call when the device lists that API, otherwise a storage share listing. Exceptions from that
 * call are mapped to results. Other products go through an HTTP connectivity probe made with the
 * current user's group and a 30-second timeout, and the probe's flags are reduced to a single
 * result.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Types;
using Telvonex.Vapix;
using Telvonex.Vapix.Maintenance;
using Telvonex.Vapix.Param;
using Telvonex.Vapix.System;
using CameraCompanion.Devices.Nvr.Storage;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Sites.Access.User;
using CameraCompanion.Wrappers.Vapix.BasicDeviceInformation;
using CameraCompanion.Wrappers.Vapix.Maintenance;
using Common;

namespace CameraCompanion.Devices.DeviceConnection.Private
{
    internal class ConnectivityService : IConnectivityService
    {
        private readonly IHttpConnectivityClientWrapper httpConnectivityClientWrapper;
        private readonly ICurrentUserAccessLevelService currentUserAccessLevelService;
        private readonly INvrStorageApiService nvrStorageApiService;
        private readonly Api.IApiService apiService;
        private readonly IBasicDeviceInformationClientWrapper basicDeviceInformationClientWrapper;

        /// <summary>
        /// Passed to the HTTP probe for cameras only; the PritaRo path passes no timeout of its
        /// own.
        /// </summary>
        private readonly TimeSpan connectivityCheckTimeout = TimeSpan.FromSeconds(30);

        public ConnectivityService(
            IHttpConnectivityClientWrapper httpConnectivityClientWrapper,
            ICurrentUserAccessLevelService currentUserAccessLevelService,
            INvrStorageApiService nvrStorageApiService,
            Api.IApiService apiService, IBasicDeviceInformationClientWrapper basicDeviceInformationClientWrapper)
        {
            this.httpConnectivityClientWrapper = httpConnectivityClientWrapper;
            this.currentUserAccessLevelService = currentUserAccessLevelService;
            this.nvrStorageApiService = nvrStorageApiService;
            this.apiService = apiService;
            this.basicDeviceInformationClientWrapper = basicDeviceInformationClientWrapper;
        }

        public Task<ConnectivityResult> CheckConnectivityAsync(ProductType productType, Device device, CancellationToken ct)
        {
            // Both paths reject a null device, but only once the chosen method runs.
            return productType == ProductType.PritaRo
                ? CheckNvrConnectivityAsync(device, ct)
                : CheckCameraConnectivityAsync(device, ct);
        }

        private async Task<ConnectivityResult> CheckNvrConnectivityAsync(Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            try
            {
                // A successful call proves both reachability and accepted credentials; the
                // returned data itself is discarded.
                if (await apiService.IsApiAvailableAsync(device, "basic-device-info", ct))
                {
                    await basicDeviceInformationClientWrapper.GetAllPropertiesAsync(device, ct);
                    return ConnectivityResult.Ok;
                }

                await nvrStorageApiService.ListSharesAsync(device, ct);
                return ConnectivityResult.Ok;
            }
            catch (InvalidCredentialsException)
            {
                // Credential failures are told apart from other VAPIX errors. Any exception of
                // another type propagates to the caller.
                return ConnectivityResult.InvalidCredentials;
            }
            catch (VapixException)
            {
                return ConnectivityResult.NoContact;
            }
        }

        private async Task<ConnectivityResult> CheckCameraConnectivityAsync(Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            var result = GetConnectivityResult(await CheckHttpConnectivityAsync(device, connectivityCheckTimeout, ct));
            return result;
        }

        private async Task<DeviceConnectivityResult> CheckHttpConnectivityAsync(Device device, TimeSpan timeout, CancellationToken ct)
        {
            Log.Debug($"Checking connectivity of device: {device.SerialNumber}");

            var result = await httpConnectivityClientWrapper.GetConnectivityAsync(device, GetUserGroup(), timeout, ct);

            Log.Debug($"Checked connectivity of device: {device.SerialNumber} | Result: {result}");

            // A probe that reached a different device (serial differs, ignoring case) is treated
            // as unreachable with all flags false, which GetConnectivityResult turns into
            // NoContact. An empty serial from the probe skips this check.
            if (!string.IsNullOrEmpty(result.SerialNumber) && !result.SerialNumber.EqualsIgnoreCase(device.SerialNumber))
            {
                Log.Warn("Unexpected device found. Expected: {0}, Found: {1}", device.SerialNumber, result.SerialNumber);

                return new DeviceConnectivityResult(false, false, false);
            }

            // The probe's certificate-error flag becomes IsUntrustedCertificate.
            return new DeviceConnectivityResult(
                result.IsConnectable,
                result.IsAuthorized,
                result.IsCertificateError);
        }

        /// <summary>
        /// Flags are checked in priority order: authorized wins, then merely connectable means the
        /// credentials were refused, then a certificate error. For example, connectable true,
        /// authorized false and certificate true gives InvalidCredentials, not
        /// UntrustedCertificate.
        /// </summary>
        private static ConnectivityResult GetConnectivityResult(DeviceConnectivityResult result)
        {
            if (result.IsAuthorized)
            {
                return ConnectivityResult.Ok;
            }

            if (result.IsConnectable)
            {
                return ConnectivityResult.InvalidCredentials;
            }

            if (result.IsUntrustedCertificate)
            {
                return ConnectivityResult.UntrustedCertificate;
            }

            return ConnectivityResult.NoContact;
        }

        /// <summary>
        /// Operators and viewers are probed as the same user group. An access level outside the
        /// four listed fails through Asserter instead of being given a group.
        /// </summary>
        private UserGroup GetUserGroup()
        {
            switch (currentUserAccessLevelService.CurrentUserAccessLevel)
            {
                case UserAccessLevel.Administrator:
                    return UserGroup.ADMIN;

                case UserAccessLevel.Operator:
                case UserAccessLevel.Viewer:
                    return UserGroup.USER;

                case UserAccessLevel.Unknown:
                    return UserGroup.NONE;

                default:
                    throw Asserter.FailException("Invalid user access level: {0}", currentUserAccessLevelService.CurrentUserAccessLevel);
            }
        }
    }
}
