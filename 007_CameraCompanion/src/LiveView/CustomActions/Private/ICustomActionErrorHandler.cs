/*
 * Handles a custom action error for a camera and action name.
 */
using CameraCompanion.Cameras;

namespace CameraCompanion.LiveView.CustomActions.Private
{
    interface ICustomActionErrorHandler
    {
        void Handle(Camera camera, string customActionName);
    }
}
