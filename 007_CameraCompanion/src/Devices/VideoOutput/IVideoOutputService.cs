/*
 * Reads a device's video output sources as a read-only list and selects one of them.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using Telvonex.Vapix.VideoOutput;
using Common.Logging;

namespace CameraCompanion.Devices.VideoOutput
{
    public interface IVideoOutputService
    {
        Task<IReadOnlyList<VideoSource>> GetVideoSourcesAsync(Device device, CancellationToken ct);

        Task SetVideoSourceAsync(Device device, VideoSource source, CancellationToken ct);
    }
}
