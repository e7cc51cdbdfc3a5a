/*
 * Disposable service giving an asynchronously registered stream of firmware status notifications
 * and a synchronous check that the device and connected cameras are ready.
 */
using System;
using System.Threading.Tasks;

namespace CameraCompanion.Devices.Firmware.Private.UpgradeDialog
{
    internal interface INvrStatusService : IDisposable
    {
        Task<IObservable<FirmwareStatusNotification>> RegisterStatusChangedAsync();

        FirmwareStatusNotification IsDeviceAndConnectedCamerasReady();
    }
}
