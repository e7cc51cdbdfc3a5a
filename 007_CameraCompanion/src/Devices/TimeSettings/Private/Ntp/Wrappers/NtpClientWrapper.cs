/*
 * Adapts the application's device to the VAPIX device form and forwards NTP reads and writes to
 * the library NTP client, returning or awaiting its result unchanged.
 */
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Vapix.Ntp;
using NtpClient = Telvonex.Vapix.Ntp.INtpClient;

namespace CameraCompanion.Devices.TimeSettings.Private.Ntp.Wrappers
{
    internal class NtpClientWrapper : INtpClientWrapper
    {
        private readonly NtpClient ntpClient;
        private readonly Cameras.IToVapixDeviceConverter toVapixDeviceConverter;

        public NtpClientWrapper(NtpClient ntpClient, Cameras.IToVapixDeviceConverter toVapixDeviceConverter)
        {
            this.ntpClient = ntpClient;
            this.toVapixDeviceConverter = toVapixDeviceConverter;
        }

        public async Task<NtpClientInfo> GetNtpInfoAsync(Device device, CancellationToken ct)
        {
            // The null check runs before conversion, so the converter never receives a null
            // device.
            Parameter.RequiresNotNull(device);

            var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);

            return await ntpClient.GetNtpInfoAsync(vapixDevice, ct);
        }

        public async Task SetNtpClientConfigurationAsync(Device device, bool enabled, NtpServersSource serversSource, IImmutableList<string> staticServers,
            CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            // staticServers must be non-null even when the source is not static; the recorder
            // service passes a one-item list.
            Parameter.RequiresNotNull(staticServers);

            var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);

            await ntpClient.SetNtpClientConfigurationAsync(vapixDevice, enabled, serversSource, staticServers, ct);
        }
    }
}
