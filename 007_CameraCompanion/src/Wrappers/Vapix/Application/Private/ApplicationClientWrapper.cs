/*
 * Wraps the VAPIX application client so callers can work with the app's own Device type. Each
 * method first converts the Device to a VapixDevice through the injected converter, then forwards
 * the call to the application client. The client's result comes back unchanged, except for the
 * application list, which is copied into an immutable array. The class holds no state beyond its
 * two injected dependencies, and its methods can be called in any order.
 */
using System;
using System.Collections.Immutable;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;
using Telvonex.Vapix.Applications;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;

namespace CameraCompanion.Wrappers.Vapix.Application.Private
{
	internal class ApplicationClientWrapper : IApplicationClientWrapper
	{
		private readonly IApplicationClient applicationClient;
		private readonly IToVapixDeviceConverter toVapixDeviceConverter;

		public ApplicationClientWrapper(IApplicationClient applicationClient, IToVapixDeviceConverter toVapixDeviceConverter)
		{
			this.applicationClient = applicationClient;
			this.toVapixDeviceConverter = toVapixDeviceConverter;
		}

		public async Task<IImmutableList<CameraApplicationV2>> ListInstalledApplicationsV2Async(Device device, CancellationToken ct)
		{
			var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
			var applications = await applicationClient.ListInstalledApplicationsV2Async(vapixDevice, ct);
			// ToImmutableArray copies the client's sequence, so the caller gets a fixed snapshot
			// that later changes to the source cannot alter.
			return applications.ToImmutableArray();
		}
		/// <summary>
		/// No argument checks are made here, so a null device or application name goes straight to
		/// the converter and the client.
		/// </summary>
		public async Task<ApplicationControlResult> RemoveApplicationAsync(Device device, string applicationName, CancellationToken ct)
		{
			var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
			var removeResult = await applicationClient.RemoveApplicationAsync(vapixDevice, applicationName, ct);
			return removeResult;
		}

		public async Task<ApplicationControlResult> StartApplicationAsync(Device device, string applicationName, CancellationToken ct)
		{
			var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
			var startResult = await applicationClient.StartApplicationAsync(vapixDevice, applicationName, ct);
			return startResult;
		}

		public async Task<ApplicationControlResult> StopApplicationAsync(Device device, string applicationName, CancellationToken ct)
		{
			var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
			var stopResult = await applicationClient.StopApplicationAsync(vapixDevice, applicationName, ct);
			return stopResult;
		}

		/// <summary>
		/// The licence key stream is handed to the client as is, and this wrapper never disposes of
		/// it.
		/// </summary>
		public async Task<LicenseKeyUploadResult> UploadAndInstallLicenseKeyAsync(Device device, Stream licenseKey, string applicationName, CancellationToken ct)
		{
			var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
			var uploadResult = await applicationClient.UploadAndInstallLicenseKeyAsync(vapixDevice, licenseKey, applicationName, ct);
			return uploadResult;
		}

		/// <summary>
		/// The stream factory is passed through without being called here. When, and how often, a
		/// stream is opened is left to the application client.
		/// </summary>
		public async Task<ApplicationUploadResult> UploadApplicationAsync(Device device, Func<Stream> applicationSteamProvider, CancellationToken ct)
		{
			var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
			var uploadResult = await applicationClient.UploadApplicationAsync(vapixDevice, applicationSteamProvider, ct);
			return uploadResult;
		}
	}
}
