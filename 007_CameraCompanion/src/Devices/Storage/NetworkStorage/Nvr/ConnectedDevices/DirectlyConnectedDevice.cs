/*
 * Immutable pairing of a device with the port number it is attached to.
 */
namespace CameraCompanion.Devices.Storage.NetworkStorage.Nvr.ConnectedDevices
{
	public class DirectlyConnectedDevice
	{
		public DirectlyConnectedDevice(Device device, uint port)
		{
			Port = port;
			Device = device;
		}

		public Device Device { get; }

		public uint Port { get; }
	}
}
