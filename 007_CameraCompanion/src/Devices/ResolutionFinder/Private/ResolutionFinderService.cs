/*
 * Asks a device for its privacy mask resolution through the resolution finder client, after
 * converting the app's Device into the client's VapixDevice. Client errors become a null result
 * rather than an exception.
 */
namespace CameraCompanion.Devices.ResolutionFinder.Private
{
    using System.Diagnostics.CodeAnalysis;
    using System.Threading;
    using System.Threading.Tasks;

    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.Vapix;
    using Telvonex.Vapix.ResolutionFinder;

    using CameraCompanion.Cameras;

    internal class ResolutionFinderService : IResolutionFinderService
    {
        private readonly IResolutionFinderClient resolutionFinderClient;
        private readonly IToVapixDeviceConverter toVapixDeviceConverter;

        public ResolutionFinderService(
            IResolutionFinderClient resolutionFinderClient,
            IToVapixDeviceConverter toVapixDeviceConverter)
        {
            this.resolutionFinderClient = resolutionFinderClient;
            this.toVapixDeviceConverter = toVapixDeviceConverter;
        }

        /// <inheritdoc />
        public async Task<string> TryGetPrivacyMaskResolutionAsync(
            [NotNull] Device device,
            CancellationToken ct)
        {
            // A null device fails here, before any conversion or network call.
            Parameter.RequiresNotNull(device);

            // Conversion happens outside the try, so any failure here reaches the caller instead
            // of being turned into null.
            VapixDevice vapixDevice = this.toVapixDeviceConverter.ToVapixDevice(device);

            try
            {
                // VAPIX documentation doesn't guarantee that Private Mask Control API is
                // available on the camera. We need to check if it's actually responsive.
                Log.Debug($"Retrieving privacy mask resolution for {device}.");
                return await this.resolutionFinderClient.GetPrivacyMaskResolutionAsync(vapixDevice, ct);
            }
            catch (VapixException ex)
            {
                Log.Info($"Failed to retrieve privacy mask resolution for {device}. {ex}.");
                // Null is the "not available" answer; only VapixException is caught, so other
                // exception types still propagate.
                return null;
            }
        }
    }
}
