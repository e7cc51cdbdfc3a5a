/*
 * Holds one NVR's gathered state: identity, firmware, IPv4 and IPv6 settings, capabilities,
 * installed applications, disk health, PoE port status and the devices plugged into those ports.
 * The NVR sheet builder reads it, and PortStatusRowBuilder.BuildRows uses PortStatusList and
 * DirectlyConnectedDevices together to write one line per port. All values are stored unchanged in
 * get-only properties. Only the device is checked for null, so every collection here may arrive
 * null or empty.
 */
using System;
using System.Collections.Generic;
using Telvonex.Core.Contracts;
using Telvonex.Vapix.Applications;
using Telvonex.Vapix.Nvr.Poe;
using CameraCompanion.Devices;
using CameraCompanion.Devices.NetworkSettings.NetworkAddress;
using CameraCompanion.Devices.Storage.Disks;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.ConnectedDevices;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Info;

namespace CameraCompanion.Sites.ConfigurationSheet
{
	internal class NvrConfigurationData
	{
		/// <summary>
		/// Throws when device is null. Every other argument is stored as given, including null
		/// collections and a null timestamp.
		/// </summary>
		public NvrConfigurationData(string name, Device device, string address, string modelFullName, string firmwareVersion, IEnumerable<DirectlyConnectedDevice> directlyConnectedDevices, Ipv6Status ipv6Status, string ipv6Address, Ipv4Info nvrIpv4Configuration, DateTime? dataRetrievalTimestamp, NvrCapabilitiesInfo capabilities, int numberOfDevices, IEnumerable<CameraApplicationV2> installedApplications, DiskHealthStatus diskStatus, IEnumerable<PortStatus> portStatusList, uint usedStorageCapacity)
		{
			Parameter.RequiresNotNull(device, nameof(device));

			Name = name;
			Device = device;
			Address = address;
			ModelFullName = modelFullName;
			FirmwareVersion = firmwareVersion;
			DirectlyConnectedDevices = directlyConnectedDevices;
			Ipv6Status = ipv6Status;
			Ipv6Address = ipv6Address;
			NvrIpv4Configuration = nvrIpv4Configuration;
			DataRetrievalTimestamp = dataRetrievalTimestamp;
			Capabilities = capabilities;
			NumberOfDevices = numberOfDevices;
			InstalledApplications = installedApplications;
			DiskStatus = diskStatus;
			PortStatusList = portStatusList;
			UsedStorageCapacity = usedStorageCapacity;
		}

		public string Name { get; }
		public Device Device { get; }
		public string Address { get; }
		public string ModelFullName { get; }
		public string FirmwareVersion { get; }
		/// <summary>
		/// May be null. PortStatusRowBuilder reads it with a null-conditional, so each port then
		/// shows "N/A" as its connected device.
		/// </summary>
		public IEnumerable<DirectlyConnectedDevice> DirectlyConnectedDevices { get; }
		public Ipv6Status Ipv6Status { get; }
		public string Ipv6Address { get; }
		public Ipv4Info NvrIpv4Configuration { get; }
		public DateTime? DataRetrievalTimestamp { get; }
		public NvrCapabilitiesInfo Capabilities { get; }
		/// <summary>
		/// Stored as passed, with no check against the length of DirectlyConnectedDevices.
		/// </summary>
		public int NumberOfDevices { get; }
		public IEnumerable<CameraApplicationV2> InstalledApplications { get; }
		public DiskHealthStatus DiskStatus { get; }
		/// <summary>
		/// PortStatusRowBuilder enumerates this list without a null check and writes one row per
		/// entry, so an empty list gives no port rows.
		/// </summary>
		public IEnumerable<PortStatus> PortStatusList { get; }
		public uint UsedStorageCapacity { get; }
	}
}
