using System;
using CameraCompanion.Cameras;
using CameraCompanion.LiveView.Joystick;

namespace CameraCompanion.LiveView.Joystick
{
    /// <summary>
    /// This class uses joystick events and control PTZ movements and gotoPtzPreset on selected camera.
    /// </summary>
    internal interface ICameraJoystickService
    {
        event EventHandler<JoystickButtonDownEventArgs> JoystickButtonDown;

        void SetCamera(Camera camera);

        void DeactivateJoystickSetCamera();
    }
}
