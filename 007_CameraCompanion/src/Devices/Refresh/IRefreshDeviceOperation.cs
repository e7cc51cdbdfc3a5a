/*
 * A device operation with its own interface type and no members beyond IDeviceOperation.
 */
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Devices;
using CameraCompanion.Configuration.Operations;

namespace CameraCompanion.Devices.Refresh
{
    internal interface IRefreshDeviceOperation : IDeviceOperation
    {
    }
}
