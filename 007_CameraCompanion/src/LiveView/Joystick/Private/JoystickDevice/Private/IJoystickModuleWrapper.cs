/*
 * Wraps a joystick module: it raises move and button down events, tells what kind of joystick it
 * is and whether it is activated, and activates or deactivates it.
 */
using System;
using CameraCompanion.LiveView.Joystick;

namespace CameraCompanion.LiveView.Joystick.Private.JoystickDevice.Private
{
    internal interface IJoystickModuleWrapper
    {
        event EventHandler<JoystickMoveEventArgs> JoystickMove;

        event EventHandler<JoystickButtonDownEventArgs> JoystickButtonDown;

        bool IsTelvonexJoystick { get; }

        bool IsActivated { get; }

        void ActivateJoystick();

        void DeactivateJoystick();
    }
}
