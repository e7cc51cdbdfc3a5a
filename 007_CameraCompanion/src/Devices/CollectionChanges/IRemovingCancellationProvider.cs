using System.Threading;
using Common;
using CameraCompanion.Cameras;

namespace CameraCompanion.Devices.CollectionChanges
{
    internal interface IRemovingCancellationProvider
    {
        CancellationTokenSource Create(SerialNumber serialNumber);

        CancellationTokenSource Create(CameraId cameraId);
    }
}
