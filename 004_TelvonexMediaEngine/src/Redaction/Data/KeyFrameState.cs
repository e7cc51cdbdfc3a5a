namespace Telvonex.MediaEngine.Redaction.Data
{
    using System;

    /// <summary>
    /// Contains the data for a redaction mask timestamped key frame.
    /// </summary>
    public class KeyFrameState
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="KeyFrameState" /> class.
        /// </summary>
        public KeyFrameState()
        {
        }
        #endregion

        #region Properties and Fields

        /// <summary>
        /// The timestamp for the key frame
        /// </summary>
        public DateTime TimeStamp;

        /// <summary>
        /// The score in X value of the top left corner relative video size for the key frame
        /// </summary>
        public double PositionX;

        /// <summary>
        /// The score in Y value of the top left corner relative video size for the key frame
        /// </summary>
        public double PositionY;

        /// <summary>
        /// The scale in X value relative video size for the key frame
        /// </summary>
        public double SizeX;

        /// <summary>
        /// The scale in Y value relative video size for the key frame
        /// </summary>
        public double SizeY;
        #endregion
    }
}
