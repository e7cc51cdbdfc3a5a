/*
 * Drives a camera's optics, such as setting optics parameters, running autofocus, and reading
 * positions and capabilities. Each method checks that the camera is not null, converts it to a
 * VAPIX video source rather than a whole device, and forwards the call to the optics client.
 * Because it also implements IImageSettingsPersister, image settings can be written through the
 * optics API as well as through the parameter wrapper.
 */
using System.Collections.Specialized;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Vapix;
using Telvonex.Vapix.Optics;
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.ImageSettings;

namespace CameraCompanion.Wrappers.Vapix.Optics.Private
{
	internal class OpticsClientWrapper : IOpticsClientWrapper, IImageSettingsPersister
	{
		private readonly IToVapixDeviceConverter vapixDeviceConverter;
		private readonly IOpticsClient opticsClient;

		public OpticsClientWrapper(IToVapixDeviceConverter vapixDeviceConverter, IOpticsClient opticsClient)
		{
			this.vapixDeviceConverter = vapixDeviceConverter;
			this.opticsClient = opticsClient;
		}

		public async Task SetParametersAsync(Camera camera, NameValueCollection parameters, CancellationToken ct)
		{
			Parameter.RequiresNotNull(camera);
			Parameter.RequiresNotNull(parameters);

			// The video source is used so that the parameters are applied to this camera's own
			// source on the device.
			var vapixVideoSource = vapixDeviceConverter.ToVapixVideoSource(camera);
			await opticsClient.SetParametersAsync(vapixVideoSource, parameters, ct);
		}

		public async Task PerformAutoFocusAsync(Camera camera, CancellationToken ct)
		{
			Parameter.RequiresNotNull(camera);

			var vapixVideoSource = vapixDeviceConverter.ToVapixVideoSource(camera);
			// The wrapper waits for the client's call to finish, but it does not read or return
			// any focus result.
			await opticsClient.PerformAutofocusAsync(vapixVideoSource, ct);
		}

		public async Task<OpticsSetupPositions> GetOpticsSetupPositionAsync(Camera camera, CancellationToken ct)
		{
			Parameter.RequiresNotNull(camera);

			var vapixVideoSource = vapixDeviceConverter.ToVapixVideoSource(camera);

			// The interface method name differs from the client call: the client's
			// GetPositionsAsync answers the setup position request.
			return await opticsClient.GetPositionsAsync(vapixVideoSource, ct);
		}

		public async Task<OpticsSetupCapabilities> GetOpticsSetupCapabilitiesAsync(Camera camera, CancellationToken ct)
		{
			Parameter.RequiresNotNull(camera);

			var vapixVideoSource = vapixDeviceConverter.ToVapixVideoSource(camera);
			return await opticsClient.GetOpticsSetupCapabilitiesAsync(vapixVideoSource, ct);
		}
	}
}
