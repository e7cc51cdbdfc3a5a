/*
 * Holds the general network and firmware facts for one camera. Each field may be missing, as the
 * nullable types show, and the CommonConfigurationSheetBuilderHelper methods turn each missing
 * value into the same placeholder text.
 */
using System;
using CameraCompanion.Media.Audio.Configuration;
using CameraCompanion.Devices.NetworkSettings.NetworkAddress;

namespace CameraCompanion.Sites.ConfigurationSheet
{
	public class CameraGeneralData
	{
		public CameraGeneralData(bool? dhcpEnabled, string modelName, string firmwareVersion, CameraAudioStatus audioStatus, Ipv6Status ipv6Status, string ipv6Address, DateTime? dataRetrievalTimestamp)
		{
			DhcpEnabled = dhcpEnabled;
			ModelName = modelName;
			FirmwareVersion = firmwareVersion;
			AudioStatus = audioStatus;
			Ipv6Status = ipv6Status;
			Ipv6Address = ipv6Address;
			DataRetrievalTimestamp = dataRetrievalTimestamp;
		}

		/// <summary>
		/// Null means the setting was not read.
		/// CommonConfigurationSheetBuilderHelper.GetIsDhcpEnabledText maps null, false and true to
		/// three different texts.
		/// </summary>
		public bool? DhcpEnabled { get; }

		public string ModelName { get; }

		public string FirmwareVersion { get; }

		public CameraAudioStatus AudioStatus { get; }

		public Ipv6Status Ipv6Status { get; }

		public string Ipv6Address { get; }

		public DateTime? DataRetrievalTimestamp { get; }
	}
}
