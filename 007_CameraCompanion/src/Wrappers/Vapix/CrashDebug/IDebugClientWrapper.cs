/*
 * Returns a Device's crash debug data as a Stream.
 */
namespace CameraCompanion.Wrappers.Vapix.CrashDebug
{
    using CameraCompanion.Devices;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;

    public interface IDebugClientWrapper
    {
        Task<Stream> GetCrashDebugStreamAsync(Device device, CancellationToken ct);
    }
}
