/*
 * Adapts the app's Device model to the Vmd4 client. Each call first converts the device through
 * IToVapixDeviceConverter, then forwards the remaining arguments and the cancellation token
 * unchanged and awaits the client. The wrapper keeps no state beyond its two injected services.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;
using Telvonex.Vapix.Vmd;

using CameraCompanion.Cameras;
using CameraCompanion.Devices;

namespace CameraCompanion.Wrappers.Vapix.Vmd.Private
{
    class Vmd4ClientWrapper : IVmd4ClientWrapper
    {
        private readonly IVmd4Client vmd4Client;
        private readonly IToVapixDeviceConverter toVapixDeviceConverter;

        public Vmd4ClientWrapper( IVmd4Client vmd4Client, IToVapixDeviceConverter toVapixDeviceConverter )
        {
            this.vmd4Client = vmd4Client;
            this.toVapixDeviceConverter = toVapixDeviceConverter;
        }

        public async Task<Vmd4Configuration> GetConfigurationAsync( Device device, CancellationToken ct )
        {
            // Conversion runs on every call, so each request uses the device as it is at that
            // moment.
            var vapixDevice = toVapixDeviceConverter.ToVapixDevice( device );
            return await vmd4Client.GetConfigurationAsync( vapixDevice, ct );
        }
        public async Task SetConfigurationAsync( Device device, Vmd4Configuration configuration, CancellationToken ct )
        {
            var vapixDevice = toVapixDeviceConverter.ToVapixDevice( device );
            await vmd4Client.SetConfigurationAsync( vapixDevice, configuration, ct );
        }
        /// <summary>
        /// The profile and transformation matrix are passed through with no checks here, so any
        /// validation happens in the client.
        /// </summary>
        public async Task StartVisualConfirmationAsync( Device device, int profile, int[] transformationMatrix, CancellationToken ct )
        {
            var vapixDevice = toVapixDeviceConverter.ToVapixDevice( device );
            await vmd4Client.StartVisualConfirmationAsync( vapixDevice, profile, transformationMatrix, ct );
        }
        /// <summary>
        /// Stopping takes only the device and no profile.
        /// </summary>
        public async Task StopVisualConfirmationAsync( Device device, CancellationToken ct )
        {
            var vapixDevice = toVapixDeviceConverter.ToVapixDevice( device );
            await vmd4Client.StopVisualConfirmationAsync( vapixDevice, ct );
        }
    }
}
