using System;

namespace CameraCompanion.LiveView.Joystick
{
    /// <inheritdoc />
    public class JoystickButtonDownEventArgs : EventArgs
    {
        /// <summary>
        /// Indices 0 to 3 are used as preset jumps by CameraJoystickService; only higher indices
        /// are passed on through its JoystickButtonDown event.
        /// </summary>
        public JoystickButtonDownEventArgs(int buttonIndex)
        {
            ButtonIndex = buttonIndex;
        }

        /// <summary>
        /// Index of the button pressed
        /// </summary>
        public int ButtonIndex { get; private set; }
    }
}
