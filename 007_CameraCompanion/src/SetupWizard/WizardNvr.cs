/*
 * Wizard entry for a discovered NVR: it adds the NVR info to the shared device data and takes its
 * hardware id from that info.
 */
using System.Collections.Immutable;
using System.Net;
using Telvonex.Core;
using CameraCompanion.Devices.Firmware;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Info;
using Common;

namespace CameraCompanion.SetupWizard
{
	public sealed class WizardNvr : WizardDevice
	{
		/// <summary>
		/// basicAccessibleNvrInfo must not be null, because its HardwareId is read while the base
		/// constructor's arguments are built.
		/// </summary>
		public WizardNvr(
			string name,
			SerialNumber serialNumber,
			NetworkCredential credentials,
			string modelName,
			string firmwareVersion,
			ProductType productType,
			BasicAccessibleNvrInfo basicAccessibleNvrInfo,
			IImmutableList<FirmwareDeployment> firmwareDeployments)
				: base(name, serialNumber, credentials, modelName, firmwareVersion, productType, basicAccessibleNvrInfo.HardwareId, firmwareDeployments)
		{
			NvrInfo = basicAccessibleNvrInfo;
		}

		public BasicAccessibleNvrInfo NvrInfo { get; }

		/// <summary>
		/// The copy keeps the same NvrInfo and all other values. Only the credentials change when a
		/// value is given.
		/// </summary>
		public override WizardDevice With(With<NetworkCredential> credentials = default)
		{
			return new WizardNvr(
				Name,
				SerialNumber,
				credentials.Or(Credentials),
				ModelName,
				FirmwareVersion,
				ProductType,
				NvrInfo,
				FirmwareDeployments);
		}
	}
}
