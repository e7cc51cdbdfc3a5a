/*
 * Sends go-to-preset requests, taken from an item waiter of preset indexes, to a camera, and
 * refreshes a PTZ device's cached preset list.
 */
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Cameras;
using CameraCompanion.LiveView.MechanicalPtz;

namespace CameraCompanion.LiveView.Joystick
{
    internal interface ICameraPtzPresetSender
    {
        Task StartSendingGotoPresetAsync(Camera camera, IItemWaiter<int> presetIndexCollection, CancellationToken ct);

        Task RefreshPresetListCacheAsync(PtzDevice ptzDevice, CancellationToken ct);
    }
}
