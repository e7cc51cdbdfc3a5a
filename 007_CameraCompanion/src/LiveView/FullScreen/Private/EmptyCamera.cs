/*
 * Placeholder camera with no id and an undefined serial number, for which sequence items create no
 * video control.
 */
using CameraCompanion.Cameras;
using Common;

namespace CameraCompanion.LiveView.FullScreen.Private
{
    class EmptyCamera : Camera
    {
        public EmptyCamera() : base(CameraId.None, SerialNumber.Undefined, 0)
        {
        }
    }
}
