/*
 * Reads and writes VMD Lite motion detection settings through a VAPIX client wrapper. Only the
 * profile tied to video source 0 is used. A read looks for the profile matching that source. If
 * none is found, a default configuration is written and the read is repeated once. A
 * VapixException raised by the wrapper is logged as a warning and turned into false or a failed
 * response, so callers get success flags instead of those exceptions.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using Telvonex.Vapix.Vmd;
using CameraCompanion.Cameras;
using CameraCompanion.Common.Service;
using CameraCompanion.Devices;
using CameraCompanion.Recordings.MotionDetection.Private.Dialog.VmdLite;
using CameraCompanion.Wrappers.Vapix.Vmd;

namespace CameraCompanion.Recordings.MotionDetection.Private.Configuration.VmdLite
{
	internal class ConfigureVmdLitePlugin : ConfigureVmdPluginBase<VmdLiteConfiguration>
	{
		/// <summary>
		/// Every build, write and profile lookup uses this index. The profile number is derived
		/// from it by VmdConfigurationHelper.GetVmdProfileIndex.
		/// </summary>
		private const int DefaultVideoSourceIndex = 0;
		private readonly IVmdLiteClientWrapper vmdLiteClientWrapper;

		public ConfigureVmdLitePlugin(IVmdLiteClientWrapper vmdLiteClientWrapper)
			: base(InstalledVmd.Lite)
		{
			this.vmdLiteClientWrapper = vmdLiteClientWrapper;
		}

		#region Methods

		public override async Task<bool> ConfigureAsync(Device device, CancellationToken ct)
		{
			try
			{
				var configuration = await TryGetValidVmdConfigurationAsync(device, ct).ConfigureAwait(false);
				// The || short-circuits, so defaults are written only when no matching profile was
				// read. An existing profile returns true without any write.
				return configuration != null ||
					await AddDefaultConfigurationAsync(device, ct).ConfigureAwait(false);
			}
			catch (VapixException ex)
			{
				Log.Warn($"Failed to configure VMD Lite on {device}. {ex}");
				return false;
			}
		}

		protected override async Task<ServiceResponse<VmdLiteConfiguration>> InternalGetAsync(Camera camera, CancellationToken ct)
		{
			try
			{
				// Any VapixException from the read, repair or re-read steps is caught below and
				// reported as a failed response.
				return await GetAndRepairConfigurationAsync(camera.Device, ct).ConfigureAwait(false);
			}
			catch (VapixException ex)
			{
				Log.Warn($"Failed get VMD Lite configuration on {camera.Device}. {ex}");
				return ServiceResponse<VmdLiteConfiguration>.FailedResponse;
			}
		}

		protected override async Task<bool> InternalSetAsync(Camera camera, VmdLiteConfiguration vmdConfiguration, CancellationToken ct)
		{
			// The conversion runs before the try, so exceptions from building the VAPIX
			// configuration are not caught here.
			var config = VmdLiteConfigurationHelper.BuildVapixVmdLiteConfiguration(vmdConfiguration, DefaultVideoSourceIndex);

			try
			{
				await vmdLiteClientWrapper.SetConfigurationAsync(camera.Device, config, ct);
				return true;
			}
			catch (VapixException ex)
			{
				Log.Warn("Failed to set VMD Lite application configuration for device {0}, {1}", camera.Device, ex);
				return false;
			}
		}

		/// <summary>
		/// Example: the first read finds no profile, defaults are added, and the second read
		/// returns one, giving success. If the second read still finds nothing, an error is logged
		/// and the method fails rather than retrying.
		/// </summary>
		private async Task<ServiceResponse<VmdLiteConfiguration>> GetAndRepairConfigurationAsync(Device device, CancellationToken ct)
		{
			var configuration = await TryGetValidVmdConfigurationAsync(device, ct);
			if (configuration != null)
			{
				return new ServiceResponse<VmdLiteConfiguration>(configuration);
			}

			Log.Info($"Missing default VMD configuration. Setting default configuration on {device}.");
			if (!await AddDefaultConfigurationAsync(device, ct).ConfigureAwait(false))
			{
				return ServiceResponse<VmdLiteConfiguration>.FailedResponse;
			}

			configuration = await TryGetValidVmdConfigurationAsync(device, ct);
			if (configuration == null)
			{
				Log.Error($"No default configuration available after repair on {device}.");
				return ServiceResponse<VmdLiteConfiguration>.FailedResponse;
			}

			return new ServiceResponse<VmdLiteConfiguration>(configuration);
		}

		/// <summary>
		/// Only a VapixException turns into false. Any other exception propagates.
		/// </summary>
		private async Task<bool> AddDefaultConfigurationAsync(Device device, CancellationToken ct)
		{
			var config = VmdLiteConfigurationHelper.BuildDefaultVapixVmdLiteConfiguration(DefaultVideoSourceIndex);

			try
			{
				await vmdLiteClientWrapper.SetConfigurationAsync(device, config, ct);
			}
			catch (VapixException ex)
			{
				Log.Warn("Failed to add default VMD Lite application configuration for device {0}, {1}", device, ex);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Returns null when the device gives no configuration. Otherwise it takes the first
		/// profile whose Camera equals the profile index for source 0 and converts it.
		/// </summary>
		private async Task<VmdLiteConfiguration> TryGetValidVmdConfigurationAsync(Device device, CancellationToken ct)
		{
			var config = await vmdLiteClientWrapper.GetConfigurationAsync(device, ct);
			return config?.Profiles
				.FirstOrDefault(p => p.Camera == VmdConfigurationHelper.GetVmdProfileIndex(DefaultVideoSourceIndex))
				.ToVmdLiteConfiguration();
		}

		#endregion
	}
}
