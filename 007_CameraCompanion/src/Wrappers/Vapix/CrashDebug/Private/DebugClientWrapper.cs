/*
 * Fetches a crash dump from a camera as a stream. The app's Device is turned into the VAPIX
 * client's device type by the injected converter, then passed with the caller's cancellation token
 * to the debug client, whose stream is returned unread.
 */
using CameraCompanion.Cameras;
using CameraCompanion.Devices;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Vapix.CrashDebug;
using System.IO;

namespace CameraCompanion.Wrappers.Vapix.CrashDebug.Private
{
    class DebugClientWrapper: IDebugClientWrapper
    {
        private readonly IDebugClient debugClient;
        private readonly IToVapixDeviceConverter toVapixDeviceConverter;

        public DebugClientWrapper(IDebugClient debugClient, IToVapixDeviceConverter toVapixDeviceConverter)
        {
            this.debugClient = debugClient;
            this.toVapixDeviceConverter = toVapixDeviceConverter;
        }

        public async Task<Stream> GetCrashDebugStreamAsync(Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            var vapixDevice = this.toVapixDeviceConverter.ToVapixDevice(device);

            // The stream is returned without being read or disposed here, so closing it is left to
            // whoever receives it.
            return await this.debugClient.GetCrashDumpAsync(vapixDevice, ct);
        }
    }
}
