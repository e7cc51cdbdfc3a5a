using System;

namespace CameraCompanion.LiveView.Joystick
{
    internal interface IJoystickModuleWrapper
    {
        event EventHandler<JoystickMoveEventArgs> JoystickMove;

        event EventHandler<JoystickButtonDownEventArgs> JoystickButtonDown;

        bool IsTelvonexJoystick { get; }

        bool IsActivated { get; }
    }
}
