/*
 * Routes NVR storage, external-device and network-share requests for a Device to Vapix clients.
 * Every operation first turns the Device into a VapixDevice with the converter, then calls a
 * client with it. The external-device create, update and delete methods and the storage-device
 * listing first ask the API service whether "ext-ip-dev-info" at MinimumExternalDeviceApi is
 * available. If it is, they use the V2 external device client; otherwise they use the storage
 * client's storage or tunnel device calls. Storage-device creation and all share operations always
 * go through the storage client. Client results become booleans, or immutable lists with
 * upper-cased identifiers.
 */
namespace CameraCompanion.Devices.Nvr.Storage.Private
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Collections.Immutable;
    using global::System.Linq;
    using global::System.Net;
    using global::System.Threading;
    using global::System.Threading.Tasks;

    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.Vapix;
    using Telvonex.Vapix.Nvr.ExternalDevice;
    using Telvonex.Vapix.Nvr.Storage;

    using CameraCompanion.Cameras;
    using CameraCompanion.Devices.Api;
    using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage;

    using global::Common;

    /// <summary>Implements CAP storage and external device features targeting a device.</summary>
    internal class NvrStorageApiService : INvrStorageApiService
    {
        /// <summary>
        /// Answers, per device and per call, whether the V2 external device API can be used, which
        /// picks the branch in the four branching methods.
        /// </summary>
        private readonly IApiService apiService;

        /// <summary>
        /// Serves the fallback branch of the branching methods, as well as storage-device creation
        /// and every share operation.
        /// </summary>
        private readonly IStorageClient storageClient;

        /// <summary>
        /// Reached only after the "ext-ip-dev-info" availability check has returned true for the
        /// same device in the same call.
        /// </summary>
        private readonly IExternalDeviceClientV2 externalDeviceClientV2;

        /// <summary>
        /// Called once at the start of each operation; the resulting VapixDevice is not cached
        /// between calls.
        /// </summary>
        private readonly IToVapixDeviceConverter toVapixDeviceConverter;

        /// <summary>
        /// Passed as the minimum version argument to IsApiAvailableAsync wherever the
        /// "ext-ip-dev-info" check is made.
        /// </summary>
        private static readonly Version MinimumExternalDeviceApi = new Version(2, 0);

        /// <summary>Initializes a new instance of the <see cref="NvrStorageApiService" /> class.</summary>
        /// <param name="apiService">The API service.</param>
        /// <param name="storageClient">The Vapix storage client.</param>
        /// <param name="externalDeviceClientV2">External device client.</param>
        /// <param name="toVapixDeviceConverter">Converter service.</param>
        public NvrStorageApiService(IApiService apiService, IStorageClient storageClient, IExternalDeviceClientV2 externalDeviceClientV2, IToVapixDeviceConverter toVapixDeviceConverter)
        {
            this.apiService = apiService;
            this.storageClient = storageClient;
            this.externalDeviceClientV2 = externalDeviceClientV2;
            this.toVapixDeviceConverter = toVapixDeviceConverter;
        }

        /// <inheritdoc />
        public async Task<bool> CreateStorageDeviceAsync(Device device, SerialNumber serial, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            // An empty serial is rejected before anything is logged or sent to the device.
            Parameter.Requires(!serial.IsEmpty, nameof(serial));

            Log.Info($"Creating storage device {serial} on {device}.");

            VapixDevice vapixDevice = this.toVapixDeviceConverter.ToVapixDevice(device);
            // The fixed description string tags the entry on the NVR as made by this application.
            NvrDeviceResult createStorageDeviceResult = await this.storageClient.CreateStorageDeviceAsync(vapixDevice, serial, "Created by Camera Companion", ct)
                                                                          .ConfigureAwait(false);

            // Any NvrDeviceResult other than Success yields false; exceptions thrown by the client
            // are not caught here and reach the caller.
            return createStorageDeviceResult == NvrDeviceResult.Success;
        }

        /// <inheritdoc />
        public async Task<IImmutableList<NvrListedStorageDevice>> ListStorageDevicesAsync(Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            // The check runs before the conversion, and its result alone decides which client
            // lists the devices.
            bool apiAvailableAsync = await this.apiService.IsApiAvailableAsync(device, "ext-ip-dev-info", ct, MinimumExternalDeviceApi)
                                               .ConfigureAwait(false);

            VapixDevice vapixDevice = this.toVapixDeviceConverter.ToVapixDevice(device);

            if (apiAvailableAsync)
            {
                IReadOnlyList<ListedExternalDeviceDto> listedExternalDeviceDtos = await this.externalDeviceClientV2.ListDevicesAsync(vapixDevice, ct);

                // Both branches upper-case the identifier with invariant culture, so callers see
                // the same casing whichever API served the call, e.g. "ab12cd" becomes "AB12CD".
                return listedExternalDeviceDtos.Select(
                                                   d => new NvrListedStorageDevice(d.Id.ToUpperInvariant(), d.Address, d.Description))
                                               .ToImmutableArray();
            }

            // On the fallback branch the storage device's MacAddress becomes the listed identifier
            // in place of the V2 Id.
            IEnumerable<NvrStorageDevice> storageDevices = await this.storageClient.ListStorageDevicesAsync(vapixDevice, ct);

            return storageDevices
                   .Select(nvrStorageDevice => new NvrListedStorageDevice(nvrStorageDevice.MacAddress.ToUpperInvariant(), nvrStorageDevice.Address, nvrStorageDevice.Description))
                   .ToImmutableArray();
        }

        /// <inheritdoc />
        public async Task<bool> CreateExternalDeviceAsync(Device device, SerialNumber cameraSerial, NetworkCredential externalDeviceCredentials, string cameraAddress, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.Requires(!cameraSerial.IsEmpty, nameof(cameraSerial));
            Parameter.RequiresNotNull(externalDeviceCredentials, nameof(externalDeviceCredentials));
            // The address must contain a non-whitespace character, since it is sent to the NVR as
            // the camera's location on both branches.
            Parameter.RequiresNotNullOrWhiteSpace(cameraAddress, nameof(cameraAddress));

            Log.Info($"Creating external device for {cameraSerial} on {device}.");

            bool apiAvailableAsync = await this.apiService.IsApiAvailableAsync(device, "ext-ip-dev-info", ct, MinimumExternalDeviceApi)
                                               .ConfigureAwait(false);
            VapixDevice vapixDevice = this.toVapixDeviceConverter.ToVapixDevice(device);

            if (apiAvailableAsync)
            {
                // The serial's string form fills both of the first two constructor arguments; the
                // credentials are copied from the NetworkCredential as plain user name and
                // password.
                ExternalDeviceDto dto = new ExternalDeviceDto(
                    cameraSerial.ToString(),
                    cameraSerial.ToString(),
                    "Created by Camera Companion",
                    cameraAddress,
                    externalDeviceCredentials.UserName,
                    externalDeviceCredentials.Password);
                // The V2 call yields no result to inspect, so true only means the call finished
                // without throwing.
                await this.externalDeviceClientV2.CreateDeviceAsync(vapixDevice, dto, ct);

                return true;
            }

            // The fallback creates a tunnel device carrying the same serial, description,
            // credentials and address as the V2 branch.
            NvrDeviceResult createTunnelDeviceResult = await this.storageClient.CreateTunnelDeviceAsync(
                                                                     vapixDevice,
                                                                     cameraSerial,
                                                                     "Created by Camera Companion",
                                                                     externalDeviceCredentials.UserName,
                                                                     externalDeviceCredentials.Password,
                                                                     cameraAddress,
                                                                     ct);

            // As with the other fallback paths, only NvrDeviceResult.Success maps to true.
            return createTunnelDeviceResult == NvrDeviceResult.Success;
        }

        /// <inheritdoc />
        public async Task<bool> UpdateExternalDeviceAsync(Device device, SerialNumber cameraSerial, NetworkCredential externalDeviceCredentials, string cameraAddress, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.Requires(!cameraSerial.IsEmpty, nameof(cameraSerial));
            Parameter.RequiresNotNull(externalDeviceCredentials, nameof(externalDeviceCredentials));

            Log.Info($"NVR: Updating NVR device {cameraSerial} on {device}.");

            // The availability check is repeated on every update rather than remembered from an
            // earlier create, so a device whose API changes between calls takes the matching
            // branch.
            bool apiAvailableAsync = await this.apiService.IsApiAvailableAsync(device, "ext-ip-dev-info", ct, MinimumExternalDeviceApi)
                                               .ConfigureAwait(false);
            VapixDevice vapixDevice = this.toVapixDeviceConverter.ToVapixDevice(device);

            if (apiAvailableAsync)
            {
                ExternalDeviceDto dto = new ExternalDeviceDto(
                    cameraSerial,
                    cameraSerial,
                    "Created by Camera Companion",
                    cameraAddress,
                    externalDeviceCredentials.UserName,
                    externalDeviceCredentials.Password);
                // As on creation, reaching the next line without an exception is the only success
                // signal from the V2 client.
                await this.externalDeviceClientV2.UpdateDeviceAsync(vapixDevice, dto, ct);

                return true;
            }

            // The fallback updates the tunnel device keyed by the camera serial, resending the
            // description, credentials and address.
            NvrDeviceResult updateTunnelDeviceResult = await this.storageClient.UpdateTunnelDeviceAsync(
                                                                     vapixDevice,
                                                                     cameraSerial,
                                                                     "Created by Camera Companion",
                                                                     externalDeviceCredentials.UserName,
                                                                     externalDeviceCredentials.Password,
                                                                     cameraAddress,
                                                                     ct);

            return updateTunnelDeviceResult == NvrDeviceResult.Success;
        }

        /// <inheritdoc />
        public async Task<bool> DeleteExternalDeviceAsync(Device device, SerialNumber serial, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.Requires(!serial.IsEmpty, nameof(serial));

            // Deletion follows the same two-branch pattern as creation and update, keyed only by
            // serial.
            bool apiAvailableAsync = await this.apiService.IsApiAvailableAsync(device, "ext-ip-dev-info", ct, MinimumExternalDeviceApi)
                                               .ConfigureAwait(false);
            VapixDevice vapixDevice = this.toVapixDeviceConverter.ToVapixDevice(device);

            if (apiAvailableAsync)
            {
                // True is returned once the V2 delete completes; a failure can surface only as an
                // exception.
                await this.externalDeviceClientV2.DeleteDeviceAsync(vapixDevice, serial, ct);

                return true;
            }

            // The fallback deletes through the storage client's storage-device call with the same
            // serial.
            NvrDeviceResult deleteStorageDeviceResult = await this.storageClient.DeleteStorageDeviceAsync(vapixDevice, serial, ct);

            return deleteStorageDeviceResult == NvrDeviceResult.Success;
        }

        /// <inheritdoc />
        public async Task<NvrNetworkShareInfo> AddShareAsync(Device device, NvrNetworkShareParameters nvrShareCreationInfo, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNull(nvrShareCreationInfo, nameof(nvrShareCreationInfo));

            VapixDevice vapixDevice = this.toVapixDeviceConverter.ToVapixDevice(device);
            // Share creation has no availability check; serial, description, password and quota
            // are taken from the parameters and passed positionally.
            NvrNetworkShare nvrNetworkShare = await this.storageClient.AddShareAsync(
                                                            vapixDevice,
                                                            nvrShareCreationInfo.Serial,
                                                            nvrShareCreationInfo.Description,
                                                            nvrShareCreationInfo.Password,
                                                            nvrShareCreationInfo.Quota,
                                                            ct)
                                                        .ConfigureAwait(false);

            // The share path, user name and password come from what the NVR returned, not from the
            // request parameters.
            return new NvrNetworkShareInfo(nvrNetworkShare.SharePath, nvrNetworkShare.UserName, nvrNetworkShare.Password);
        }

        /// <inheritdoc />
        public async Task<bool> RemoveShareAsync(Device device, SerialNumber serial, CancellationToken ct)
        {
            // The serial is not checked for emptiness here, unlike the device methods; it is
            // forwarded as given.
            Parameter.RequiresNotNull(device, nameof(device));

            VapixDevice vapixDevice = this.toVapixDeviceConverter.ToVapixDevice(device);

            // The storage client's boolean is returned unchanged.
            return await this.storageClient.RemoveShareAsync(vapixDevice, serial, ct).ConfigureAwait(false);
        }

        /// <inheritdoc/>
        public async Task<bool> UpdateShareAsync(Device device, NvrNetworkShareParameters nvrNetworkShareParameters, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNull(nvrNetworkShareParameters, nameof(nvrNetworkShareParameters));

            VapixDevice vapixDevice = this.toVapixDeviceConverter.ToVapixDevice(device);

            // The cancellation token sits before quota, description, user name and password in
            // this call's argument order.
            return await this.storageClient.UpdateShareAsync(
                                             vapixDevice,
                                             nvrNetworkShareParameters.Serial,
                                             ct,
                                             nvrNetworkShareParameters.Quota,
                                             nvrNetworkShareParameters.Description,
                                             nvrNetworkShareParameters.UserName,
                                             nvrNetworkShareParameters.Password)
                             .ConfigureAwait(false);
        }

        /// <inheritdoc/>
        public async Task<IImmutableList<NvrListedNetworkShareInfo>> ListSharesAsync(Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            VapixDevice vapixDevice = this.toVapixDeviceConverter.ToVapixDevice(device);

            IReadOnlyList<NvrListedNetworkShare> nvrListedNetworkShares =
                await this.storageClient.ListSharesAsync(vapixDevice, ct)
                          .ConfigureAwait(false);

            // Each share returned by the NVR is converted by ToListedNetworkShareInfo and
            // collected into an immutable array; an empty reply gives an empty array.
            return nvrListedNetworkShares.Select(ToListedNetworkShareInfo).ToImmutableArray();
        }

        /// <summary>
        /// The MAC is upper-cased with invariant culture to match the device listing; quota and
        /// used sizes pass through unchanged in megabytes.
        /// </summary>
        private static NvrListedNetworkShareInfo ToListedNetworkShareInfo(NvrListedNetworkShare share) =>
            new NvrListedNetworkShareInfo(
                share.Path,
                share.Mac.ToUpperInvariant(),
                share.UserName,
                share.Description,
                share.QuotaSizeMB,
                share.UsedSizeMB);
    }
}
