/*
 * Installs, detects and reports the motion detection application on a device. InstallVmdAsync is
 * the entry point. It fetches the model name for telemetry and calls InstallAsync, which either
 * recognises lite support or asks a remote install client to deploy and start an application. It
 * then hands the resulting type to the configuration service. GetInstalledVmdAsync separately
 * checks lite support and then the device's installed application list. SafeGetInstalledVmdAsync
 * wraps it, turning non-fatal exceptions into a failed response. Telemetry gathered in one
 * TrackData is sent from a finally block.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using NorraRia.Vmd;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix.Applications;
using CameraCompanion.NorraRia.Devices;
using CameraCompanion.Common.Delay;
using CameraCompanion.Common.Service;
using CameraCompanion.Devices;
using CameraCompanion.Recordings.MotionDetection.Private.Configuration;
using CameraCompanion.Wrappers.Connect.Devices;
using CameraCompanion.Wrappers.Connect.Private;
using CameraCompanion.Wrappers.Vapix.Application;
using Common.Telemetry;

namespace CameraCompanion.Recordings.MotionDetection.Private
{
	internal class VmdService : IVmdService
	{
		/// <summary>
		/// The wait runs after a start response that is not Failed or NotApplicable, before the
		/// installed type is returned and configuration begins.
		/// </summary>
		private static readonly TimeSpan VmdStartDelay = TimeSpan.FromSeconds(10.0);
		/// <summary>
		/// These IDs are compared both with ApplicationId in the device's installed list and with
		/// ApplicationId in the install client's response.
		/// </summary>
		private const string Vmd2ApplicationId = "8546";
		private const string Vmd3ApplicationId = "46396";
		private const string Vmd4ApplicationId = "143440";

		private readonly IVmdLiteSupportService vmdLiteSupportService;
		private readonly IVmdApplicationClient vmdApplicationClient;
		private readonly IDeviceIdStore deviceIdStore;
		private readonly IDelayService delayService;
		private readonly IVmdConfigurationService vmdConfigurationService;
		private readonly IDevicesClientWrapper devicesClientWrapper;
		private readonly IApplicationClientWrapper applicationClientWrapper;

		public VmdService(
			IVmdLiteSupportService vmdLiteSupportService,
			IVmdApplicationClient vmdApplicationClient,
			IDeviceIdStore deviceIdStore,
			IDelayService delayService,
			IVmdConfigurationService vmdConfigurationService,
			IDevicesClientWrapper devicesClientWrapper,
			IApplicationClientWrapper applicationClientWrapper)
		{
			this.vmdLiteSupportService = vmdLiteSupportService;
			this.vmdApplicationClient = vmdApplicationClient;
			this.deviceIdStore = deviceIdStore;
			this.delayService = delayService;
			this.vmdConfigurationService = vmdConfigurationService;
			this.devicesClientWrapper = devicesClientWrapper;
			this.applicationClientWrapper = applicationClientWrapper;
		}

		public async Task<InstallVmdResult> InstallVmdAsync(Device device, CancellationToken ct)
		{
			Parameter.RequiresNotNull(device);

			using (Log.CreateDisposableContext())
			{
				Log.Info($"Performing VMD installation on {device}.");
				Log.Info($"Retrieving model name for track data for {device}.");
				var deviceResult = await devicesClientWrapper.GetDeviceAsync(device.SerialNumber, ct);
				// When the device lookup fails, the model name is null and installation still goes
				// ahead; the null is passed into telemetry.
				string modelName = deviceResult.TryGetResult(out var deviceInfo) ? deviceInfo.Model : null;
				var trackData = TrackData
					.Create()
					.AppendDeviceInformation(device.SerialNumber, modelName);
				try
				{
					var result = await InstallAsync(device, trackData, ct).ConfigureAwait(continueOnCapturedContext: false);
					if (!result.TryGetResult(out InstalledVmd vmdType))
					{
						Log.Warn($"Failed to install latest VMD on: {device}");
						return InstallVmdResult.FailedToInstall;
					}
					// None counts as success, and no configuration is attempted. This also covers
					// an install response whose ApplicationId matches none of the known IDs.
					if (vmdType == InstalledVmd.None)
					{
						Log.Info($"No vmd support available for {device}.");
						return InstallVmdResult.Success;
					}
					// Only this path adds ConfigurationResult to the telemetry. Install failures
					// and None results send the event without it.
					VmdConfigureResult result2 = await vmdConfigurationService.ConfigureAsync(device, vmdType, ct).ConfigureAwait(continueOnCapturedContext: false);
					trackData.AppendVmdConfigurationResult(result2);
					// Only Failed maps to FailedToConfigure. Every other configure result is
					// logged and reported as Success.
					if (result2 == VmdConfigureResult.Failed)
					{
						Log.Warn($"Failed to configure {vmdType} on {device}.");
						return InstallVmdResult.FailedToConfigure;
					}
					Log.Info($"Vmd configuration on {device}: {result2}.");
					return InstallVmdResult.Success;
				}
				finally
				{
					// This runs on success, on each early return and when InstallAsync or
					// ConfigureAsync throws. An exception from GetDeviceAsync happens before the
					// try, so no event is sent for it.
					trackData.SendTelemetry();
				}
			}
		}

		public async Task<InstalledVmd> GetInstalledVmdAsync(Device device, CancellationToken ct)
		{
			using (Log.CreateDisposableContext())
			{
				Log.Info($"Determining installed VMD on {device}.");
				// Lite support takes precedence: a device reporting it returns Lite even if
				// application packages are also installed.
				if (await vmdLiteSupportService.IsVmdLiteSupportedAsync(device, ct))
				{
					Log.Info($"VMD Lite is installed on {device}.");
					return InstalledVmd.Lite;
				}
				var acaps = await applicationClientWrapper.ListInstalledApplicationsV2Async(device, ct).ConfigureAwait(false);

				// The count only produces a warning. The checks that follow choose the newest
				// version, so a device with both the 4 and 2 IDs reports Vmd4.
				if (acaps.Count(acap => acap.ApplicationId == Vmd4ApplicationId || acap.ApplicationId == Vmd3ApplicationId || acap.ApplicationId == Vmd2ApplicationId) > 1)
				{
					Log.Warn($"Multiple VMD ACAPs installed on {device}. Remove unused VMD ACAP.");
				}

				if (acaps.Any(acap => acap.ApplicationId == Vmd4ApplicationId))
				{
					Log.Info($"VMD 4 is installed on {device}.");
					return InstalledVmd.Vmd4;
				}

				if (acaps.Any(acap => acap.ApplicationId == Vmd3ApplicationId))
				{
					Log.Info($"VMD 3 is installed on {device}.");
					return InstalledVmd.Vmd3;
				}

				if (acaps.Any(acap => acap.ApplicationId == Vmd2ApplicationId))
				{
					Log.Info($"VMD 2 is installed on {device}.");
					return InstalledVmd.Vmd2;
				}

				Log.Info($"No VMD is installed on {device}. VmdLite, Vmd4, Vmd3 and Vmd2 was not installed on the device.");
				return InstalledVmd.None;
			}
		}

		public async Task<ServiceResponse<InstalledVmd>> SafeGetInstalledVmdAsync(Device device, CancellationToken ct)
		{
			try
			{
				var vmdType = await GetInstalledVmdAsync(device, ct);

				return new ServiceResponse<InstalledVmd>(vmdType);
			}
			catch (Exception ex) when (ex.IsNotFatal())
			{
				Log.Warn($"Failed to retrieve installed vmd on {device}. {ex}.");
				return ServiceResponse<InstalledVmd>.FailedResponse;
			}
		}

		private async Task<ServiceResponse<InstalledVmd>> InstallAsync(Device device, TrackData trackData, CancellationToken ct)
		{
			Parameter.RequiresNotNull(device);

			using (Log.CreateDisposableContext())
			{
				// If lite support cannot be determined, installation is abandoned rather than
				// attempted blindly.
				var supportedVmdResult = await vmdLiteSupportService.SafeIsVmdLiteSupportedAsync(device, ct);
				if (!supportedVmdResult.TryGetResult(out bool isVmdLiteSupported))
				{
					Log.Warn($"Failed to retrieve supported VMD type {device}, unable to install.");
					return ServiceResponse<InstalledVmd>.FailedResponse;
				}
				// Lite support returns immediately, without needing a device id or calling the
				// install client.
				if (isVmdLiteSupported)
				{
					return new ServiceResponse<InstalledVmd>(InstalledVmd.Lite);
				}
				// The install client is addressed by the stored device id rather than the serial
				// number. Without a stored id, installation fails.
				if (!deviceIdStore.TryGet(device.SerialNumber, out string deviceId))
				{
					Log.Error($"Failed to retrieve device id for {device}.");
					return ServiceResponse<InstalledVmd>.FailedResponse;
				}

				Log.Info($"Installing VMD ACAP on {device}");
				var response = await vmdApplicationClient
					.InstallVmdApplicationAsync(deviceId, ct)
					.ConfigureAwait(false);

				// An error response returns before response.Data is read, so nothing is added to
				// telemetry for it.
				if (response.IsError(nameof(InstallAsync)))
				{
					Log.Warn($"Unable to reach vmd service when installing vmd for {device}.");
					return ServiceResponse<InstalledVmd>.FailedResponse;
				}

				Log.Info($"Response for {device}. " +
						 $"Version {response.Data.Version}, " +
						 $"Deploy: {response.Data.DeployOperation}, " +
						 $"Start: {response.Data.StartOperation}.");

				// The response is recorded before the outcome checks, so failed or not-applicable
				// starts still appear in the sent event.
				trackData.AppendVmdServiceResponse(response.Data);

				// Deploy failures and missing deploy support are only logged; the start operation
				// decides the outcome. For example, deploy Failed with a start that is neither
				// Failed nor NotApplicable still waits and then returns a type based on
				// ApplicationId.
				if (response.Data.DeployOperation == VmdDeployOperation.Failed)
				{
					Log.Warn($"Deploy of VMD application failed for {device}: '{response.Data.DeployError}'.");
				}

				if (response.Data.DeployOperation == VmdDeployOperation.NotSupported)
				{
					Log.Warn($"Vmd service responded no support deploy support available for device {device}.");
				}

				if (response.Data.StartOperation == VmdStartOperation.Failed)
				{
					Log.Warn($"Start of VMD application failed for {device}: '{response.Data.StartError}'.");
					return ServiceResponse<InstalledVmd>.FailedResponse;
				}

				if (response.Data.StartOperation == VmdStartOperation.NotApplicable)
				{
					Log.Warn($"Start Vmd application for {device} returned Not Applicable.");
					return ServiceResponse<InstalledVmd>.FailedResponse;
				}

				await delayService.WaitAsync(VmdStartDelay, ct).ConfigureAwait(false);

				// An unrecognised or empty application id maps to None, which InstallVmdAsync
				// reports as Success without configuring.
				switch (response.Data.ApplicationId)
				{
					case Vmd2ApplicationId:
						return new ServiceResponse<InstalledVmd>(InstalledVmd.Vmd2);
					case Vmd3ApplicationId:
						return new ServiceResponse<InstalledVmd>(InstalledVmd.Vmd3);
					case Vmd4ApplicationId:
						return new ServiceResponse<InstalledVmd>(InstalledVmd.Vmd4);
					default:
						return new ServiceResponse<InstalledVmd>(InstalledVmd.None);
				}
			}
		}
	}
}
