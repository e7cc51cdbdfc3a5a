/*
 * Adapts the camera assistant client to the app's own Device type by converting each Device
 * through the injected converter before asking the device for its assistant info. The safe variant
 * turns failures that IsNotFatal accepts into AcaInfo.NotSupported instead of throwing, so callers
 * get a value even when the device cannot answer.
 */
using System;
using System.Threading.Tasks;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;
using Telvonex.Core.Contracts;
using Telvonex.Vapix.TelvonexCameraAssistant;
using System.Threading;

namespace CameraCompanion.Wrappers.Vapix.Aca.Private
{
    internal class AcaClientWrapper : IAcaClientWrapper
    {
        private readonly IAcaClient acaClient;
        private readonly IToVapixDeviceConverter toVapixDeviceConverter;

        public AcaClientWrapper(IAcaClient acaClient, IToVapixDeviceConverter toVapixDeviceConverter)
        {
            this.acaClient = acaClient;
            this.toVapixDeviceConverter = toVapixDeviceConverter;
        }

        public Task<AcaInfo> GetAcaInfoAsync(CameraCompanion.Devices.Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
            return acaClient.GetAcaInfoAsync(vapixDevice, ct);
        }

        public async Task<AcaInfo> SafeGetAcaInfoAsync(CameraCompanion.Devices.Device device, CancellationToken ct)
        {
            // Non-fatal errors from conversion or from the client both end here as NotSupported,
            // so the result does not tell an unsupported device from one that failed to respond.
            try
            {
                return await GetAcaInfoAsync(device, ct);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                return AcaInfo.NotSupported;
            }
        }
    }
}
