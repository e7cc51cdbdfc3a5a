/*
 * Raises joystick move and button down events, with calls to start and to stop monitoring the
 * joystick device.
 */
using System;
using CameraCompanion.LiveView.Joystick;

namespace CameraCompanion.LiveView.Joystick.Private.JoystickDevice
{
    internal interface IJoystick
    {
        event EventHandler<JoystickMoveEventArgs> JoystickMove;

        event EventHandler<JoystickButtonDownEventArgs> JoystickButtonDown;

        void StartMonitoring();

        void StopMonitoring();
    }
}
