/*
 * A camera operation with its own interface type and no members beyond ICameraOperation.
 */
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration.Operations;

namespace CameraCompanion.Devices.Refresh
{
    internal interface IRefreshCameraOperation : ICameraOperation
    {
    }
}
