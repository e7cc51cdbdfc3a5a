/*
 * Reads and sets a device's video output source. It converts the app's Device into a VapixDevice
 * and passes it, with the caller's cancellation token, to the video output client. Results and
 * exceptions come straight from that client.
 */
namespace CameraCompanion.Devices.VideoOutput.Private
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Threading;
    using System.Threading.Tasks;

    using Telvonex.Core.Contracts;
    using Telvonex.Vapix;
    using Telvonex.Vapix.VideoOutput;

    using CameraCompanion.Cameras;

    internal class VideoOutputService : IVideoOutputService
    {
        private readonly IVideoOutputClient videoOutputClient;
        private readonly IToVapixDeviceConverter toVapixDeviceConverter;

        public VideoOutputService(
            IVideoOutputClient videoOutputClient,
            IToVapixDeviceConverter toVapixDeviceConverter)
        {
            this.videoOutputClient = videoOutputClient;
            this.toVapixDeviceConverter = toVapixDeviceConverter;
        }

        public async Task<IReadOnlyList<VideoSource>> GetVideoSourcesAsync(
            [NotNull] Device device,
            CancellationToken ct)
        {
            // The device is checked before conversion, so a null argument fails without touching
            // the converter.
            Parameter.RequiresNotNull(device);

            VapixDevice vapixDevice = this.toVapixDeviceConverter.ToVapixDevice(device);
            return await this.videoOutputClient.GetVideoSourcesAsync(vapixDevice, ct);
        }

        public async Task SetVideoSourceAsync(
            [NotNull] Device device,
            [NotNull] VideoSource source,
            CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            // Both arguments are validated before the device is converted, so a null source is
            // rejected before any request is made.
            Parameter.RequiresNotNull(source);

            VapixDevice vapixDevice = this.toVapixDeviceConverter.ToVapixDevice(device);
            await this.videoOutputClient.SetVideoSourceAsync(vapixDevice, source, ct);
        }
    }
}
