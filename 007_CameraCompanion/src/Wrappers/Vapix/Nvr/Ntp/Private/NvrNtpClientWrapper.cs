/*
 * Reads and sets a device's NTP server by converting the Device to a VapixDevice and forwarding
 * the call to the NVR NTP client.
 */
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Vapix.Nvr.Ntp;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;

namespace CameraCompanion.Wrappers.Vapix.Nvr.Ntp.Private
{
	internal class NvrNtpClientWrapper : INvrNtpClientWrapper
	{
		private readonly INtpClient ntpClient;
		private readonly IToVapixDeviceConverter toVapixDeviceConverter;

		public NvrNtpClientWrapper(INtpClient ntpClient, IToVapixDeviceConverter toVapixDeviceConverter)
		{
			this.ntpClient = ntpClient;
			this.toVapixDeviceConverter = toVapixDeviceConverter;
		}

		public async Task SetNtpServerAsync(Device device, string ntpAddress, CancellationToken ct)
		{
			// Both arguments are checked before any conversion happens, so a null value fails here
			// and no request is sent.
			Parameter.RequiresNotNull(device);
			Parameter.RequiresNotNull(ntpAddress);

			var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
			await ntpClient.SetNtpServerAsync(vapixDevice, ntpAddress, ct);
		}

		public async Task<string> GetNtpServerAsync(Device device, CancellationToken ct)
		{
			Parameter.RequiresNotNull(device);

			var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
			// The client's server string is returned without being parsed or checked.
			var ntpServer = await ntpClient.GetNtpServerAsync(vapixDevice, ct);
			return ntpServer;
		}
	}
}
