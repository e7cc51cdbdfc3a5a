using System.Collections.Immutable;
using System.Linq;
using System.Net;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Firmware.FirmwareInfo;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Firmware;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.SetupWizard.FirmwareUpgrade;
using Common;

namespace CameraCompanion.SetupWizard
{
	/// <summary>
	/// Devices that are discovered.
	/// The setupwizard does not differentiate between the various actual Device types.
	/// Storing all new devices in a common list for easier basic setup.
	/// Specific information can be extract by casting to relevant device type when required.
	/// </summary>
	public abstract class WizardDevice : Device
	{
		/// <summary>
		/// Returns a copy of this WizardDevice with the given properties overriding any existing values.
		/// </summary>
		/// <param name="credentials">The new device credentials; or none if the existing should be preserved.</param>
		public abstract WizardDevice With(With<NetworkCredential> credentials = default);

		/// <summary>
		/// Credentials may be null here and productType is not checked; the other reference
		/// arguments must be present.
		/// </summary>
		protected WizardDevice(
			string name,
			SerialNumber serialNumber,
			NetworkCredential credentials,
			string modelName,
			string firmwareVersion,
			ProductType productType,
			HardwareId hardwareId,
			IImmutableList<FirmwareDeployment> firmwareDeployments) : base(serialNumber)
		{
			Parameter.RequiresNotNullOrWhiteSpace(name);
			Parameter.RequiresNotNullOrWhiteSpace(modelName);
			Parameter.RequiresNotNullOrWhiteSpace(firmwareVersion);
			Parameter.RequiresNotNull(hardwareId);
			Parameter.RequiresNotNull(firmwareDeployments);

			Name = name;
			ModelName = modelName;
			FirmwareVersion = firmwareVersion;
			ProductType = productType;
			HardwareId = hardwareId;
			FirmwareDeployments = firmwareDeployments;
			Credentials = credentials;
			// Each new instance, including copies made by With, starts out allowing firmware
			// upgrades.
			SkipFirmwareUpgrade = false;
		}

		/// <summary>
		/// Gets the current  device name
		/// </summary>
		public string Name { get; }

		/// <summary>
		/// Gets the device's model name.
		/// </summary>
		public string ModelName { get; }

		/// <summary>
		/// Gets the device's firmware version.
		/// </summary>
		public string FirmwareVersion { get;  }

		/// <summary>
		/// Gets the type of product the device is.
		/// </summary>
		public ProductType ProductType { get;  }

		/// <summary>
		/// Gets the device hardware identifier.
		/// </summary>
		public HardwareId HardwareId { get;  }

		/// <summary>
		/// Gets all available firmware deployments targeted for this device.
		/// </summary>
		public IImmutableList<FirmwareDeployment> FirmwareDeployments { get; }

		/// <summary>
		/// Gets any existing credentials known for the device.
		/// </summary>
		public NetworkCredential Credentials { get; }

        /// <summary>
        /// Gets or sets whether any possible firmware upgrade for this device should be skipped.
        /// </summary>
		public bool SkipFirmwareUpgrade { get; set; }

		/// <summary>
		/// Gets whether this device has been deployed the latest available firmware.
		/// If there is no found available firmware, true will be returned instead.
		/// </summary>
		public bool HasLatestFirmware
        {
		    get
		    {
		        // With no deployment to compare against, the device counts as up to date, so no
		        // upgrade is proposed.
		        if (TryGetLatestFirmware(out var latestFirmware) == false)
                {
                    Log.Info($"Unable to retrieve latest firmware for {SerialNumber} with FW {FirmwareVersion}.");
                    return true;
                }

                // True unless the comparer finds the latest deployment newer than the installed
                // version.
                return FirmwareComparer.HasNewerFirmware(FirmwareVersion, latestFirmware) == false;
            }
        }

        /// <summary>
        /// Returns the latest firmware for this device.
        /// </summary>
        /// <param name="version">Latest version, or null if a version could not be determined.</param>
        public bool TryGetLatestFirmware(out string version)
        {
            // Takes the last deployment as the latest, so the list must be ordered oldest to
            // newest; an empty list yields false.
            var latestFirmwareDeployment = FirmwareDeployments.LastOrDefault();
            version = latestFirmwareDeployment?.Version;
            return version != null;
        }
	}
}
