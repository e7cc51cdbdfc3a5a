/*
 * Fetches snapshot images as byte arrays through the VAPIX image client. One overload converts a
 * Camera to a VAPIX video source, while the other takes a source directly. Both build their
 * options with the same private helper, so they differ only in how they get the source.
 */
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Vapix;
using Telvonex.Vapix.Image;
using CameraCompanion.Cameras;

namespace CameraCompanion.Wrappers.Vapix.Image.Private
{
    internal class ImageClientWrapper : IImageClientWrapper
    {
        private readonly IImageClient imageClient;
        private readonly IToVapixDeviceConverter toVapixDeviceConverter;

        public ImageClientWrapper(IImageClient imageClient, IToVapixDeviceConverter toVapixDeviceConverter)
        {
            this.imageClient = imageClient;
            this.toVapixDeviceConverter = toVapixDeviceConverter;
        }

        public async Task<byte[]> GetSnapshotAsync(
            Camera camera, bool useOverview, CancellationToken ct, string resolution = null)
        {
            Parameter.RequiresNotNull(camera, nameof(camera));
            VapixVideoSource source = toVapixDeviceConverter.ToVapixVideoSource(camera);
            var snapshotOptions = CreateSnapshotOptions(resolution, useOverview);
            return await imageClient.GetSnapshotAsync(source, snapshotOptions, ct);
        }

        /// <summary>
        /// Not async: the client's task is returned directly, so any exception from the argument
        /// check is thrown at the call instead of being stored in a task.
        /// </summary>
        public Task<byte[]> GetSnapshotAsync(
            VapixVideoSource source, bool useOverview, CancellationToken ct, string resolution = null)
        {
            Parameter.RequiresNotNull(source, nameof(source));
            var snapshotOptions = CreateSnapshotOptions(resolution, useOverview);
            return imageClient.GetSnapshotAsync(source, snapshotOptions, ct);
        }

        /// <summary>
        /// Only resolution and useOverview vary. A null resolution is passed through as is.
        /// </summary>
        private static SnapshotOptions CreateSnapshotOptions(string resolution, bool useOverview)
        {
            return new SnapshotOptions(
                    resolution,
                    false,
                    false,
                    false,
                    false,
                    useOverview,
                    null);
        }
    }
}
