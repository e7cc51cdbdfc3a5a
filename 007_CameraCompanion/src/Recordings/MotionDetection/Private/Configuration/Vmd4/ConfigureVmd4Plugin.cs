/*
 * Sets up and reads Vmd4 motion detection settings through an injected configuration service, in a
 * plugin that hands InstalledVmd.Vmd4 to its base class. Device-wide setup keeps existing
 * configurations and only applies the default x-InternalEventDuration to them. A default set is
 * added only when none can be read. Camera reads follow the same pattern: a failed read triggers
 * adding defaults to the camera's device and then reading again. Writes go straight to the
 * service.
 */
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using CameraCompanion.Cameras;
using CameraCompanion.Common.Service;
using CameraCompanion.Devices;

namespace CameraCompanion.Recordings.MotionDetection.Private.Configuration.Vmd4
{
	internal class ConfigureVmd4Plugin : ConfigureVmdPluginBase<Vmd4Configuration>
	{
		private readonly IVmd4ConfigurationService vmd4ConfigurationService;

		public ConfigureVmd4Plugin(IVmd4ConfigurationService vmd4ConfigurationService)
			: base(InstalledVmd.Vmd4)
		{
			this.vmd4ConfigurationService = vmd4ConfigurationService;
		}

		#region Methods

		/// <summary>
		/// The result is whichever service call runs, either the duration update or the default
		/// add, so false can mean either step failed.
		/// </summary>
		public override async Task<bool> ConfigureAsync(Device device, CancellationToken ct)
		{
			var getConfigurationsResponse = await vmd4ConfigurationService.GetConfigurationForDeviceAsync(device, ct)
				.ConfigureAwait(false);

			// Only check if default x-InternalEventDuration when valid configurations exists.
			// Do not re-add configurations if some of them are missing as it might overwrite
			// user settings.
			return getConfigurationsResponse.TryGetResult(out var configurations)
				? await vmd4ConfigurationService.SetDefaultXInternalEventDurationAsync(device, configurations, ct).ConfigureAwait(false)
				: await vmd4ConfigurationService.AddDefaultConfigurationAsync(device, ct).ConfigureAwait(false);
		}

		/// <summary>
		/// A failed first read is treated as a missing configuration. After a successful add, the
		/// returned value comes from a fresh read, so a second failed read still comes back as a
		/// failed response.
		/// </summary>
		protected override async Task<ServiceResponse<Vmd4Configuration>> InternalGetAsync(Camera camera, CancellationToken ct)
		{
			var response = await vmd4ConfigurationService.GetConfigurationForCameraAsync(camera, ct).ConfigureAwait(false);
			if (response.Success)
			{
				return response;
			}

			Log.Info($"Vmd not configured on {camera}. Adding default configuration.");
			return await vmd4ConfigurationService.AddDefaultConfigurationAsync(camera.Device, ct).ConfigureAwait(false) ?
				await vmd4ConfigurationService.GetConfigurationForCameraAsync(camera, ct).ConfigureAwait(false) :
				ServiceResponse<Vmd4Configuration>.FailedResponse;
		}

		/// <summary>
		/// Any exception from the service passes straight to the caller, because nothing is caught
		/// here.
		/// </summary>
		protected override Task<bool> InternalSetAsync(Camera camera, Vmd4Configuration vmdConfiguration, CancellationToken ct)
		{
			return vmd4ConfigurationService.SetConfigurationAsync(camera, vmdConfiguration, ct);
		}

		#endregion
	}
}
