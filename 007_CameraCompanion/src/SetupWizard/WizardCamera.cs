/*
 * Setup-wizard view of a discovered camera: the shared WizardDevice data plus connection details,
 * capabilities, raw parameters, action rules, shares, disks, tilt orientation and pairing flags.
 * The constructor validates the required inputs and starts with an unconfigured storage provider
 * that the wizard can swap later. CanPair uses the hardware kind and the recorder's disk CGI
 * support to decide pairing. ToDevice and ToCamera build the app's Device and per-video-source
 * Camera objects. With makes a copy with new credentials.
 */
using System.Collections.Immutable;
using System.Collections.Specialized;
using System.Net;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Firmware.FirmwareInfo;
using Telvonex.Vapix.ActionRules;
using Telvonex.Vapix.Disks;
using Telvonex.Vapix.Shares;
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.TiltOrientations;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Cache;
using CameraCompanion.Devices.DeviceConnection;
using CameraCompanion.Devices.Firmware;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Devices.Storage;
using CameraCompanion.SetupWizard.Storage;
using Common;

namespace CameraCompanion.SetupWizard
{
	public sealed class WizardCamera : WizardDevice
	{
		/// <summary>
		/// Never null: it starts as an unconfigured provider, and the property setter rejects null.
		/// </summary>
		private IProvideStorageInformation storageInformationProvider;

		public WizardCamera(
			string name,
			SerialNumber serialNumber,
			NetworkCredential credentials,
			ConnectionInfo connectionInfo,
			string modelName,
			bool isMultiplePortDevice,
			int videoSourceCount,
			string firmwareVersion,
			HardwareId hardwareId,
			DeviceCapabilities deviceCapabilities,
			ProductType productType,
			NameValueCollection parameters,
			IImmutableList<ActionRule> actionRules,
			IImmutableList<NetworkShare> networkShares,
			IImmutableList<Disk> disks,
			TiltOrientation tiltOrientation,
			IImmutableList<FirmwareDeployment> firmwareDeployments,
			bool requirePairing,
			bool containsOnlySupportedSdCards)
				: base(name, serialNumber, credentials, modelName, firmwareVersion, productType, hardwareId, firmwareDeployments)
		{
			// The base constructor runs first and already checks name, model name and firmware
			// version. The serial number is checked through its string form. Booleans, counts,
			// product type and tilt orientation are not checked.
			Parameter.RequiresNotNullOrWhiteSpace(name);
			Parameter.RequiresNotNull(credentials);
			Parameter.RequiresNotNull(connectionInfo);
			Parameter.RequiresNotNullOrWhiteSpace((string)serialNumber);
			Parameter.RequiresNotNullOrWhiteSpace(modelName);
			Parameter.RequiresNotNullOrWhiteSpace(firmwareVersion);
			Parameter.RequiresNotNull(deviceCapabilities);
			Parameter.RequiresNotNull(actionRules);
			Parameter.RequiresNotNull(networkShares);
			Parameter.RequiresNotNull(disks);
			Parameter.RequiresNotNull(parameters);

			ConnectionInfo = connectionInfo;
			IsMultiplePortDevice = isMultiplePortDevice;
			VideoSourceCount = videoSourceCount;
			DeviceCapabilities = deviceCapabilities;
			Parameters = parameters;
			ActionRules = actionRules;
			NetworkShares = networkShares;
			Disks = disks;
			TiltOrientation = tiltOrientation;
			RequirePairing = requirePairing;
			ContainsOnlySupportedSdCards = containsOnlySupportedSdCards;
			// Every new instance starts with unconfigured storage, including copies made by With,
			// which then puts the original provider back.
			storageInformationProvider = new SimpleStorageProvider(new UnconfiguredStorageInformation());
		}

		public bool IsMultiplePortDevice { get; }
		public int VideoSourceCount { get; }
		public DeviceCapabilities DeviceCapabilities { get; }
		public NameValueCollection Parameters { get; }
		public IProvideStorageInformation StorageInformationProvider
		{
			get => storageInformationProvider;
			set
			{
				Parameter.RequiresNotNull(value);
				storageInformationProvider = value;
			}
		}
		public IImmutableList<ActionRule> ActionRules { get; }
		public IImmutableList<NetworkShare> NetworkShares { get; }
		public IImmutableList<Disk> Disks { get; }
		/// <summary>
		/// The only camera-specific value with a setter, so the orientation can change without
		/// building a copy.
		/// </summary>
		public TiltOrientation TiltOrientation { get; set; }
		public bool RequirePairing { get;  }
		public ConnectionInfo ConnectionInfo { get;  }
		public bool ContainsOnlySupportedSdCards { get; }

		/// <summary>
		/// Check the pairing status given a certain VADE-specific compatibility information.
		/// </summary>
		/// <remarks>
		/// The compatibility information is retrieved in a special way in the <see cref="VadeRequirements"/> class because
		/// the information we need is only available in 10.6 firmware The compatibility information exist since 10.0 in the
		/// diskmanagementcgi accessible to the platform, but this turned out to make the VADE mode fail completely.
		/// The other part of the compatibility, regarding the storage options that are enabled is retrieved differently
		/// because we already in the setupwizard need to establish the WebSocket connection that receives notification about
		/// changes to the recording configuration.
		/// </remarks>
		public PairingStatus CanPair(bool recorderSupportDiskCgi)
		{
			// Mini cameras and other cameras need opposite recorder support. With
			// recorderSupportDiskCgi true, a mini camera gets CannotPairWithS3008 and any other
			// camera gets Ok. With false, the results are Ok and CannotPairWithAcr.
			if (HardwareSupport.IsMiniCamera(HardwareId))
			{
				return recorderSupportDiskCgi ? PairingStatus.CannotPairWithS3008 : PairingStatus.Ok;
			}

			return recorderSupportDiskCgi ? PairingStatus.Ok : PairingStatus.CannotPairWithAcr;
		}

        /// <summary>
        /// Only the serial number carries over to the returned Device.
        /// </summary>
        public Device ToDevice()
        {
            return new Device(SerialNumber);
        }

		public Camera ToCamera(uint videoSourceIndex)
		{
			// The id combines the serial string with the index, so each video source, for example
			// indexes 0 and 1, gives a distinct Camera.
			var cameraId = CameraId.NewId((string)SerialNumber, videoSourceIndex);
			return new Camera(cameraId, SerialNumber, videoSourceIndex);
		}

		/// <summary>
		/// Passes every value by reference into a new camera. Credentials change only when a value
		/// is supplied.
		/// </summary>
		public override WizardDevice With(With<NetworkCredential> credentials = default)
		{
			// The initializer runs after the constructor and overwrites its unconfigured default
			// with this camera's provider, so storage choices survive the copy.
			return new WizardCamera(
                Name,
                SerialNumber,
                credentials.Or(Credentials),
                ConnectionInfo,
                ModelName,
                IsMultiplePortDevice,
                VideoSourceCount,
                FirmwareVersion,
                HardwareId,
                DeviceCapabilities,
                ProductType,
                Parameters,
                ActionRules,
                NetworkShares,
                Disks,
                TiltOrientation,
                FirmwareDeployments,
                RequirePairing,
                ContainsOnlySupportedSdCards)
            {
                StorageInformationProvider = StorageInformationProvider
            };
		}
	}
}
