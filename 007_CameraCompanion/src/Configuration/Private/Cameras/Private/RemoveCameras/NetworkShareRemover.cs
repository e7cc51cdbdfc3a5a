/*
 * Removes the network share a camera records to, as one step of the remove-camera pipeline. The
 * step only runs when the options ask for recordings to be removed and the share cache has an
 * entry for the camera's serial number. When it runs, it lists shares from the device itself and
 * takes the first one. If that share is bound to a disk, it unmounts, unbinds and then removes it,
 * in that order. A VapixProtocolException from unmounting is tolerated, while errors from
 * unbinding or removing go to the caller. Every normal return is Continue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using Telvonex.Vapix.Shares;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration.Operations.RemoveCameras;
using CameraCompanion.Devices.Storage.NetworkStorage;
using CameraCompanion.Devices.Storage.NetworkStorage.ListShares;
using CameraCompanion.Wrappers.Vapix.Disks;
using CameraCompanion.Wrappers.Vapix.Shares;

namespace CameraCompanion.Configuration.Private.Cameras.Private.RemoveCameras
{
    internal class NetworkShareRemover : IRemoveCameraOperation
    {
        private readonly IDiskClientWrapper diskClientWrapper;
        private readonly IShareClientWrapper shareClientWrapper;
        private readonly INetworkShareService networkShareService;
        private readonly INetworkShareCache networkShareCache;

        public NetworkShareRemover(IDiskClientWrapper diskClientWrapper, IShareClientWrapper shareClientWrapper, INetworkShareService networkShareService, INetworkShareCache networkShareCache)
        {
            this.diskClientWrapper = diskClientWrapper;
            this.shareClientWrapper = shareClientWrapper;
            this.networkShareService = networkShareService;
            this.networkShareCache = networkShareCache;
        }

        public OperationOrder OperationOrder => OperationOrder.RemoveNetworkShare;

        public async Task<bool> ShouldExecuteAsync(Camera camera, RemoveCameraOptions options)
        {
            Parameter.RequiresNotNull(camera, nameof(camera));
            Parameter.RequiresNotNull(options, nameof(options));

            // When recordings are kept, the step is skipped without querying the cache.
            if (!options.RemoveRecordings)
                return false;

            // A null share from the cache for this serial number means there is nothing to remove.
            var networkShare = await networkShareCache.GetNetworkShareAsync(camera.SerialNumber);

            return networkShare != null;
        }

        public async Task<RemoveCameraFlow> ExecuteAsync(Camera camera, RemoveCameraOptions options, CancellationToken ct)
        {
            Parameter.RequiresNotNull(camera, nameof(camera));
            Parameter.RequiresNotNull(options, nameof(options));

            Log.Info($"Removing network share for {camera}.");

            IEnumerable<NetworkShare> listOfNetworkShares;

            try
            {
                // The share list comes from the device at execution time, not from the cache
                // checked in ShouldExecuteAsync. A non-fatal failure here is logged as "no share
                // found" and ends the step with Continue.
                listOfNetworkShares = await networkShareService.ListNetworkSharesAsync(camera.Device, ct);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"NetworkShareRemover: No network share found for camera {camera}.");
                return RemoveCameraFlow.Continue;
            }

            // Only the first listed share is handled, and any further shares are left in place.
            var networkShare = listOfNetworkShares.FirstOrDefault();

            if (networkShare == null)
            {
                Log.Warn($"NetworkShareRemover: No network share found for camera {camera}.");
                return RemoveCameraFlow.Continue;
            }

            // A share without a DiskId is treated as already unbound, so no unmount, unbind or
            // remove call is made for it.
            if (networkShare.DiskId != null)
            {
                // The order matters: the disk is unmounted before the share is unbound, and the
                // share is unbound before it is removed. Exceptions from unbinding or removing are
                // not caught in this class.
                await TryUnmountNetworkShareAsync(camera, networkShare, ct);
                await UnbindNetworkShareAsync(camera, networkShare, ct);
                await RemoveNetworkShareAsync(camera, networkShare, ct);
            }
            else
            {
                Log.Warn($"Network share {networkShare.Path} on {camera} is already unbound.");
            }

            return RemoveCameraFlow.Continue;
        }

        private async Task TryUnmountNetworkShareAsync(Camera cameraToRemove, NetworkShare networkShare, CancellationToken ct)
        {
            Log.Info($"Unmounting network share on {cameraToRemove}.");

            try
            {
                // Only VapixProtocolException is caught, so the following unbind and remove still
                // run after a failed unmount. Other exception types propagate.
                await diskClientWrapper.UnmountDiskAsync(cameraToRemove.Device, networkShare.DiskId, ct);
            }
            catch (VapixProtocolException)
            {
                // Continue to remove the network share even if this the case.
                Log.Info($"Failed to unmount share on {cameraToRemove}.");
            }
        }

        /// <summary>
        /// The wrapper's task is returned without awaiting it, so its exceptions surface where
        /// ExecuteAsync awaits it.
        /// </summary>
        private Task UnbindNetworkShareAsync(Camera cameraToRemove, NetworkShare networkShare, CancellationToken ct)
        {
            Log.Info($"Unbinding network share on {cameraToRemove}.");

            return shareClientWrapper.UnbindNetworkShareAsync(cameraToRemove.Device, networkShare.ShareId, ct);
        }

        /// <summary>
        /// Like unbinding, this returns the wrapper task directly, and it runs only after the
        /// unbind task has completed.
        /// </summary>
        private Task RemoveNetworkShareAsync(Camera cameraToRemove, NetworkShare networkShare, CancellationToken ct)
        {
            Log.Info($"Removing network share on {cameraToRemove}.");

            return shareClientWrapper.RemoveNetworkShareAsync(cameraToRemove.Device, networkShare.ShareId, ct);
        }
    }
}
