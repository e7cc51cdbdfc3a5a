/*
 * Decides whether the fixed stream storage control is offered for a camera and, if so, builds its
 * view model through the injected provider delegate. It consults the device service with the
 * camera's serial number, and the result is always an already completed task.
 */
using System;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;

namespace CameraCompanion.Devices.Storage.Private.Configuration.Recorder.FixedStreamStorage
{
    internal class FixedStreamStorageControlFactory : IStorageControlFactory
    {
        private readonly Func<StorageControlParameters, IFixedStreamStorageControlViewModel> provider;
        private readonly IDeviceService deviceService;

        public FixedStreamStorageControlFactory(Func<StorageControlParameters, IFixedStreamStorageControlViewModel> provider,
            IDeviceService deviceService)
        {
            this.provider = provider;
            this.deviceService = deviceService;
        }

        public Task<IStorageControlViewModel?> TryCreateAsync(StorageControlParameters parameters)
        {
            Parameter.RequiresNotNull(parameters);

            // A view model is created only when the device service reports the camera's devices
            // agent as shared by multiple devices; otherwise the completed task carries null,
            // meaning this control is not offered.
            if (deviceService.IsDevicesAgentUsedByMultipleDevices(parameters.Camera.SerialNumber))
            {
                Log.Info($"Creating stream storage view model for {parameters.Camera.Device}.");
                return Task.FromResult<IStorageControlViewModel?>(provider.Invoke(parameters));
            }

            return Task.FromResult<IStorageControlViewModel?>(null);
        }
    }
}
