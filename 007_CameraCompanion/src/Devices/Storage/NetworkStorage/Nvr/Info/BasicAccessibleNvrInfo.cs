namespace CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Info
{
	using System.Collections.Generic;
	using Telvonex.Core.Contracts;
	using Telvonex.Firmware.FirmwareInfo;
	using ConnectedDevices;
	using NetworkSettings.NetworkAddress;

	/// <summary>
	/// Contains basic NVR info for NVRs with running CompanionDevice
	/// </summary>
	public class BasicAccessibleNvrInfo : SelectableNvr
	{
		/// <param name="modelName"> Product short name of the NVR</param>
		/// <param name="device">The NVR</param>
		/// <param name="ipv4Info">Extra IPv4 addresses</param>
		/// <param name="ipv6Info">Extra IPv6 addresses</param>
		/// <param name="firmwareVersion">Product firmware version</param>
		/// <param name="hardwareId">Product hardware id</param>
		public BasicAccessibleNvrInfo(
			string modelName,
			Device device,
			Ipv4Info ipv4Info,
			Ipv6Info ipv6Info,
			string firmwareVersion,
			HardwareId hardwareId,
			NvrCapabilitiesInfo nvrCapabilities,
			IReadOnlyList<CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage.NvrListedStorageDevice>
				existingDevices,
			IReadOnlyList<DirectlyConnectedDevice> devicesConnectedToSwitch) : base(
				device,
				existingDevices,
				devicesConnectedToSwitch,
				nvrCapabilities)
		{
			// modelName is not checked, so ModelName may be null.
			device.RequiresNotNull();
			ipv4Info.RequiresNotNull();
			ipv6Info.RequiresNotNull();
			firmwareVersion.RequiresNotNull();
			hardwareId.RequiresNotNull();

			// The caller must pass Ipv6Info.Unknown when no IPv6 data is known, because null is
			// rejected.
			Ipv4Info = ipv4Info;
			Ipv6Info = ipv6Info;
			FirmwareVersion = firmwareVersion;
			HardwareId = hardwareId;
			ModelName = modelName;
		}

		/// <summary>
		/// Extra IPv4 info
		/// </summary>
		public Ipv4Info Ipv4Info { get; }

		/// <summary>
		/// Extra IPv6 info
		/// </summary>
		public Ipv6Info Ipv6Info { get; }

		/// <summary>
		/// Product short name of the NVR
		/// </summary>
		public string ModelName { get; }

		/// <summary>
		/// Product firmware version
		/// </summary>
		public string FirmwareVersion { get; }

		/// <summary>
		/// Product hardware id
		/// </summary>
		public HardwareId HardwareId { get; }
	}
}
