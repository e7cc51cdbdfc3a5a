/*
 * Sends camera movements, taken from an item waiter, to one camera; the task can be cancelled.
 */
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Cameras;
using CameraCompanion.LiveView.Joystick.Private;

namespace CameraCompanion.LiveView.Joystick
{
    internal interface ICameraPtzMoveSender
    {
        Task StartSendingCameraMovementsAsync( Camera camera, IItemWaiter<CameraMovement> movements, CancellationToken ct);
    }
}
