namespace CameraCompanion.LiveView.Joystick.Private
{
    /// <summary>
    /// Movement status of a camera for pan, tilt and zoom movements.
    /// </summary>
    internal class CameraMovement
    {
        /// <summary>
        /// Holds speeds already divided by 10 from the raw joystick values.
        /// </summary>
        public CameraMovement(int panSpeed, int tiltSpeed, int zoomSpeed)
        {
            PanSpeed = panSpeed;
            TiltSpeed = tiltSpeed;
            ZoomSpeed = zoomSpeed;
        }

        public int PanSpeed { get; private set; }
        public int TiltSpeed { get; private set; }
        public int ZoomSpeed { get; private set; }
    }
}
