/*
 * Immutable notification that reports a device's new installation status by serial number. Only
 * the serial number and status are required; the other values default to a trace status type, no
 * additional data, source 0, no connection-status skip and an empty reason.
 */
using CameraCompanion.Installation;
using CameraCompanion.SetupWizard.Finish;
using Common;
using System.Collections.Immutable;

namespace CameraCompanion.SetupWizard
{
	internal sealed class DeviceInstallStatusNotification : IInstallNotification
	{
		public DeviceInstallStatusNotification(SerialNumber serialNumber, DeviceInstallationStatus newStatus, StatusType statusType = StatusType.Trace, IImmutableList<string> additionalData = null, uint source = 0, bool skipConnectionStatus = false, string reason = null)
		{
			SerialNumber = serialNumber;
			NewStatus = newStatus;
			StatusType = statusType;
			AdditionalData = additionalData;
			Source = source;
			SkipConnectionStatus = skipConnectionStatus;
            // A null reason becomes an empty string, so Reason never needs a null check;
            // AdditionalData stays null when omitted.
            Reason = reason ?? string.Empty;
		}

		public SerialNumber SerialNumber { get; }
		public DeviceInstallationStatus NewStatus { get;  }
		public StatusType StatusType { get;  }
		public IImmutableList<string> AdditionalData { get;  }
		public uint Source { get; }
		public bool SkipConnectionStatus { get; }
		public string Reason { get; }
	}
}
