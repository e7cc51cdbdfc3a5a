using System;

namespace CameraCompanion.LiveView.Joystick
{
    internal interface IJoystick
    {
        event EventHandler<JoystickMoveEventArgs> JoystickMove;

        event EventHandler<JoystickButtonDownEventArgs> JoystickButtonDown;

        void StartMonitoring();

        void StopMonitoring();
    }
}
