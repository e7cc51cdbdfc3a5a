/*
 * Mutable holder for what the setup wizard gathers: devices, existing NVRs, a password, disk
 * encryption details per serial number, site name, organization and an offline-mode flag.
 */
using System.Collections.Generic;
using CameraCompanion.SetupWizard.Passphrase;
using CameraCompanion.Wizard;
using Common;

namespace CameraCompanion.SetupWizard
{
	internal class SetupConfigurationResult : IConfigurationResult
	{
		public SetupConfigurationResult()
		{
			// The collections start empty and have no setters, so callers fill them in place.
			WizardDevices = new List<WizardDevice>();
			ExistingNvrs = new List<WizardNvr>();
			DiskEncryptionInformation = new Dictionary<SerialNumber, DiskEncryptionInformation>();
		}

		public IList<WizardDevice> WizardDevices { get; }
		public IList<WizardNvr> ExistingNvrs { get; }
		public DevicePassword Password { get; set; }
		public IDictionary<SerialNumber, DiskEncryptionInformation> DiskEncryptionInformation { get; }
		public string SiteName { get; set; }
		public string Organization { get; set; }
        public bool ShouldEnableOfflineMode { get; set; }
    }
}
