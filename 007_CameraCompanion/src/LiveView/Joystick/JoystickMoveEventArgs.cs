using System;

namespace CameraCompanion.LiveView.Joystick
{
    /// <inheritdoc />
    public class JoystickMoveEventArgs : EventArgs
    {
        /// <summary>
        /// Each telvonex arrives as a raw value; CameraJoystickService divides every telvonex by 10 before
        /// using it as a speed.
        /// </summary>
        public JoystickMoveEventArgs(int x, int y, int z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>
        /// Joystick movement in X-telvonex. Number 0-1000 where 0 is far left and 1000 far right
        /// </summary>
        public int X { get; private set; }

        /// <summary>
        /// Joystick movement in Y-telvonex. Number 0-1000 where 0 is far back and 1000 far forward
        /// </summary>
        public int Y { get; private set; }

        /// <summary>
        /// Joystick movement in Z-telvonex. Number 0-1000 where 0 is far up and 1000 far down or actual value between -1000 and 1000 where -1000 is far up and 1000 far down
        /// </summary>
        public int Z { get; private set; }
    }
}
