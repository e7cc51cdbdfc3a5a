/*
 * Carries the overlay action a user chose through the mediator, from ErrorOverlayViewModel's
 * commands to ErrorOverlayService, which subscribes to it.
 */
using Common.Mediating;

namespace CameraCompanion.ApplicationWindow.Error.Private
{
    internal class ErrorOverlayActionNotification : IMediatorData
    {
        public ErrorOverlayActionNotification(ErrorOverlayAction action)
        {
            Action = action;
        }

        public ErrorOverlayAction Action { get; }
    }
}
