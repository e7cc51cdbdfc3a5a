using System;
using CameraCompanion.Cameras;

namespace CameraCompanion.LiveView.Joystick
{
    internal interface ICameraJoystickService : IDisposable
    {
        event EventHandler<JoystickButtonDownEventArgs> JoystickButtonDown;

        void SetCamera(Camera camera);

        void DeactivateJoystickSetCamera();

        void Start();
    }
}
