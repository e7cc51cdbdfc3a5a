/*
 * Adapts the application's Device to the Vapix lens parameter client. The call rejects a null
 * device, converts it with the injected converter, and forwards it with the cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using CameraCompanion.Cameras;
using Telvonex.Vapix;
using Telvonex.Vapix.LensParameters;

namespace CameraCompanion.Devices.LensParam.Private
{
    internal class LensParamClientWrapper : ILensParamClientWrapper
    {
        private readonly ILensParamClient lensParamClient;
        private readonly IToVapixDeviceConverter toVapixDeviceConverter;

        public LensParamClientWrapper(ILensParamClient lensParamClient, IToVapixDeviceConverter toVapixDeviceConverter)
        {
            this.lensParamClient = lensParamClient;
            this.toVapixDeviceConverter = toVapixDeviceConverter;
        }

        /// <summary>
        /// Returns the client's task directly instead of awaiting it, so a fault from the lens
        /// parameter request surfaces only when the caller awaits the result.
        /// </summary>
        public Task<Telvonex.Vapix.LensParameters.LensParam> GetVapixLensParamAsync(
            Device device,
            CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
            return lensParamClient.GetLensParamAsync(vapixDevice, ct);
        }
    }
}
