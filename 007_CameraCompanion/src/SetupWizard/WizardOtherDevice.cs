/*
 * Concrete WizardDevice with no data of its own, so devices needing only the shared fields can sit
 * in the wizard's common device list.
 */
using System.Collections.Immutable;
using System.Net;
using Telvonex.Core;
using Telvonex.Firmware.FirmwareInfo;
using CameraCompanion.Devices.Firmware;
using CameraCompanion.Devices.ProductInfo;
using Common;

namespace CameraCompanion.SetupWizard
{
	public sealed class WizardOtherDevice : WizardDevice
	{
		/// <summary>
		/// All validation happens in the base constructor.
		/// </summary>
		public WizardOtherDevice(
			string name,
			SerialNumber serialNumber,
			NetworkCredential credentials,
			string modelName,
			string firmwareVersion,
			ProductType productType,
			HardwareId hardwareId,
			IImmutableList<FirmwareDeployment> firmwareDeployments)
				: base(name, serialNumber, credentials, modelName, firmwareVersion, productType, hardwareId, firmwareDeployments)
		{
		}

		/// <summary>
		/// Rebuilds through the public constructor, so the copy passes the base checks again and
		/// only the credentials may differ.
		/// </summary>
		public override WizardDevice With(With<NetworkCredential> credentials = default)
		{
			return new WizardOtherDevice(
				Name,
				SerialNumber,
				credentials.Or(Credentials),
				ModelName,
				FirmwareVersion,
				ProductType,
				HardwareId,
				FirmwareDeployments);
		}
	}
}
