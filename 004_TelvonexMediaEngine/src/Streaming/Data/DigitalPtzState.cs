namespace Telvonex.MediaEngine.Streaming.Data
{
    using System.Globalization;
    using System.Windows;

    /// <summary>
    /// Represents the state of the digital PTZ.
    /// </summary>
    public class DigitalPtzState
    {
        #region Static Fields

        /// <summary>
        /// The default state of the PTZ, i.e. zoomed out completely.
        /// </summary>
        public static readonly DigitalPtzState DefaultState = new DigitalPtzState(new Point(0, 0), 1);

        /// <summary>
        /// These properties have no setters and the constructor does not check its arguments. A
        /// zoom of 1 is the fully zoomed-out level used by DefaultState.
        /// </summary>
        public Point CenterOffset { get; }

        public double ZoomLevel { get; }
        #endregion Static Fields

        #region Constructors and Destructor

        /// <summary>
        /// Constructs anew <see cref="DigitalPtzState"/> instance.
        /// </summary>
        /// <param name="centerOffset">The center offset relative to the video surface.</param>
        /// <param name="zoomLevel">The zoom level or scale.</param>
        public DigitalPtzState(Point centerOffset, double zoomLevel)
        {
            this.CenterOffset = centerOffset;
            this.ZoomLevel = zoomLevel;
        }
        #endregion Constructors and Destructor

        #region Public Methods

        /// <summary>
        /// Returns a string that represents the current state.
        /// </summary>
        /// <returns>
        /// A string that represents the current state.
        /// </returns>
        public override string ToString()
        {
            // The invariant culture keeps the decimal separator fixed, so a zoom of 1.5 prints as
            // "1.5" on every locale.
            return
                string.Format(
                    CultureInfo.InvariantCulture,
                    "Center offset: {0}, Zoom Level: {1}",
                    this.CenterOffset,
                    this.ZoomLevel);
        }
        #endregion Public Methods
    }
}
