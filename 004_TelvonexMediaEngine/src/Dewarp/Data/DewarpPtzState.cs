namespace Telvonex.MediaEngine.Dewarp.Data
{
    using System.Globalization;
    using Telvonex.Core.Contracts;

    /// <summary>
    /// Represents the state of the Dewarp PTZ.
    /// </summary>
    public class DewarpPtzState
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DewarpPtzState"/> class.
        /// </summary>
        /// <param name="pan">The pan angle in degrees.</param>
        /// <param name="tilt">The tilt angle in degrees.</param>
        /// <param name="zoom">The zoom angle in degrees.</param>
        /// <param name="fieldOfView">The Field of view angle in degrees.</param>
        /// <param name="effectLevel">The effect level from 0 to 1.</param>
        /// <param name="isDragging">A value indicating whether the view is being dragged.</param>
        public DewarpPtzState(double pan, double tilt, double zoom, double fieldOfView, double effectLevel, bool isDragging = false)
        {
            // No ranges are enforced, so an effect level outside 0 to 1 or any angle in degrees is
            // stored as given.
            this.Pan = pan;
            this.Tilt = tilt;
            this.Zoom = zoom;
            this.FieldOfView = fieldOfView;
            this.EffectLevel = effectLevel;
            this.IsDragging = isDragging;
        }

        /// <summary>
        /// Gets the pan angle in degrees.
        /// </summary>
        public double Pan { get; }

        /// <summary>
        /// Gets the tilt angle in degrees.
        /// </summary>
        public double Tilt { get; }

        /// <summary>
        /// Gets the zoom angle in degrees.
        /// </summary>
        public double Zoom { get; }

        /// <summary>
        /// Gets the lens profile field of view angle.
        /// </summary>
        public double FieldOfView { get; }

        /// <summary>
        /// Gets the lens profile effect level from 0 to 1.
        /// </summary>
        public double EffectLevel { get; }

        /// <summary>
        /// Gets a value indicating whether the view is being dragged.
        /// </summary>
        public bool IsDragging { get; }

        /// <summary>
        /// Returns a string that represents the current state.
        /// </summary>
        /// <returns>
        /// A string that represents the current state.
        /// </returns>
        public override string ToString()
        {
            // Field of view, effect level and dragging are left out of this text, so two states
            // that differ only in those print the same.
            return string.Format(CultureInfo.InvariantCulture, "Pan: {0}, Tilt: {1}, Zoom: {2}", this.Pan, this.Tilt, this.Zoom);
        }

        /// <summary>
        /// Gets the default state of the PTZ based on the tilt orientation.
        /// </summary>
        /// <param name="tiltOrientation">The tilt orientation of the camera.</param>
        /// <returns>The default state for this orientation of the camera.</returns>
        public static DewarpPtzState GetDefaultState(TiltOrientation tiltOrientation)
        {
            // NotApplicable is rejected because it carries no mounting geometry for choosing a
            // default view.
            Parameter.Requires(tiltOrientation != TiltOrientation.NotApplicable);

            // Desk mounts start panned 180 degrees. Ceiling and Wall start at pan 0. Tilt, zoom,
            // field of view and effect level all start at 0.
            return new DewarpPtzState(tiltOrientation == TiltOrientation.Desk ? 180 : 0, 0, 0, 0, 0, false);
        }
    }
}
