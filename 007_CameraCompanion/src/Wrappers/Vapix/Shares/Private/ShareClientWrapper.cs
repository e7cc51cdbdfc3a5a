/*
 * Forwards network share operations for a camera to the VAPIX share client: test, add, remove,
 * bind, unbind and list. Each method checks its arguments, converts the app's Device through the
 * shared converter, then awaits one share-client call with the caller's cancellation token. The
 * class keeps no state of its own between calls beyond the two injected collaborators. Add, remove
 * and bind hand back the client's string reply unchanged. Remove, bind and unbind address a share
 * by an id string rather than by its full details.
 */
using CameraCompanion.Cameras;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Storage.NetworkStorage;
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Vapix.Shares;


namespace CameraCompanion.Wrappers.Vapix.Shares.Private
{
    class ShareClientWrapper: IShareClientWrapper
    {
        private readonly IShareClient shareClient;
        private readonly IToVapixDeviceConverter toVapixDeviceConverter;

        public ShareClientWrapper(IShareClient shareClient, IToVapixDeviceConverter toVapixDeviceConverter)
        {
            this.shareClient = shareClient;
            this.toVapixDeviceConverter = toVapixDeviceConverter;
        }

        /// <summary>
        /// Both the device and the share details are checked before any call. The five share fields
        /// are then passed one by one, and the result object comes back from the client unchanged.
        /// </summary>
        public async Task<NetworkShareTestResult> TestNetworkShareAsync(Device device, NetworkShareInfo networkShare, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNull(networkShare, nameof(networkShare));

            var vapixDevice = this.toVapixDeviceConverter.ToVapixDevice(device);

            return await this.shareClient.TestNetworkStorageAsync(
                vapixDevice,
                networkShare.NiceName,
                networkShare.Address,
                networkShare.ShareName,
                networkShare.UserName,
                networkShare.Password,
                ct);
        }

        /// <summary>
        /// Unlike the test, only the device is checked here. The same five share fields are passed
        /// in the same order, and the client's string reply is returned as is.
        /// </summary>
        public async Task<string> AddNetworkShareAsync(Device device, NetworkShareInfo networkShare, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            var vapixDevice = this.toVapixDeviceConverter.ToVapixDevice(device);

            return await this.shareClient.AddNetworkShareAsync(
                vapixDevice,
                networkShare.NiceName,
                networkShare.Address,
                networkShare.ShareName,
                networkShare.UserName,
                networkShare.Password,
                ct);
        }

        public async Task<string> RemoveNetworkShareAsync(Device device, string shareId, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            // The id check runs before the device is converted, so the converter is only reached
            // once both arguments have been checked.
            Parameter.RequiresNotNullOrWhiteSpace(shareId, nameof(shareId));

            var vapixDevice = this.toVapixDeviceConverter.ToVapixDevice(device);

            return await this.shareClient.RemoveNetworkShareAsync(vapixDevice, shareId, ct);
        }

        /// <summary>
        /// autoMount sits after the token and defaults to false. It is passed straight through to
        /// the client's bind call, so a caller that omits it sends false.
        /// </summary>
        public async Task<string> BindNetworkShareAsync(Device device, string shareId, CancellationToken ct,
            bool autoMount = false)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNullOrWhiteSpace(shareId, nameof(shareId));

            var vapixDevice = this.toVapixDeviceConverter.ToVapixDevice(device);
            return await this.shareClient.BindNetworkShareAsync(vapixDevice, shareId, ct, autoMount);
        }

        /// <summary>
        /// Nothing is caught here, so any failure from the client surfaces through the awaited
        /// task.
        /// </summary>
        public async Task UnbindNetworkShareAsync(Device device, string shareId, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNullOrWhiteSpace(shareId, nameof(shareId));

            var vapixDevice = this.toVapixDeviceConverter.ToVapixDevice(device);
            await this.shareClient.UnbindNetworkShareAsync(vapixDevice, shareId, ct);
        }

        public async Task<IImmutableList<NetworkShare>> ListNetworkSharesAsync(Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            var vapixDevice = this.toVapixDeviceConverter.ToVapixDevice(device);
            // ToImmutableArray copies the client's sequence into an array that implements
            // IImmutableList. Callers therefore hold a snapshot that later changes to the source
            // cannot affect, and an empty result gives an empty array.
            var networkShares = (await this.shareClient.ListNetworkSharesAsync(vapixDevice, ct)).ToImmutableArray();
            return networkShares;
        }

    }
}
