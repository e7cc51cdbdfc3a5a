using System;
using System.Runtime.Serialization;

namespace CameraCompanion.LiveView.Joystick
{
    /// <summary>
    /// The exception that's thrown when a Joystick error occurred.
    /// </summary>
    [Serializable]
    public class JoystickException : Exception
    {
        /// <inheritdoc />
        public JoystickException(string message = null, Exception innerException = null) : base(message, innerException)
        {
        }

        /// <inheritdoc />
        protected JoystickException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
