/*
 * Adapts the app's Device model to the VmdLite client. Each call converts the device through
 * IToVapixDeviceConverter, then forwards the configuration and cancellation token unchanged and
 * awaits the client.
 */
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;
using Telvonex.Vapix.Vmd;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;

namespace CameraCompanion.Wrappers.Vapix.Vmd.Private
{
    class VmdLiteClientWrapper : IVmdLiteClientWrapper
    {
        private readonly IVmdLiteClient vmdLiteClient;
        private readonly IToVapixDeviceConverter toVapixDeviceConverter;

        public VmdLiteClientWrapper( IVmdLiteClient vmdLiteClient, IToVapixDeviceConverter toVapixDeviceConverter )
        {
            this.vmdLiteClient = vmdLiteClient;
            this.toVapixDeviceConverter = toVapixDeviceConverter;
        }

        public async Task<VmdLiteConfiguration> GetConfigurationAsync( Device device, CancellationToken ct )
        {
            // If the conversion throws, the client is never called and the exception surfaces
            // through the returned task.
            VapixDevice vapixDevice = toVapixDeviceConverter.ToVapixDevice( device );
            return await vmdLiteClient.GetConfigurationAsync( vapixDevice, ct );
        }
        public async Task SetConfigurationAsync( Device device, VmdLiteConfiguration configuration, CancellationToken ct )
        {
            VapixDevice vapixDevice = toVapixDeviceConverter.ToVapixDevice( device );
            await vmdLiteClient.SetConfigurationAsync( vapixDevice, configuration, ct );
        }
    }
}
