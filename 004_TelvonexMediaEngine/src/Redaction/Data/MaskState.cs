namespace Telvonex.MediaEngine.Redaction.Data
{
    using System.Collections.Generic;

    /// <summary>
    /// Contains the data for a redaction mask.
    /// </summary>
    public class MaskState
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MaskState" /> class.
        /// </summary>
        public MaskState()
        {
        }
        #endregion

        #region Properties and Fields

        /// <summary>
        /// The Id of the mask.
        /// </summary>
        public int Id;

        /// <summary>
        /// The masking effect for the mask.
        /// </summary>
        public MaskingEffect MaskingEffect;

        /// <summary>
        /// Returns if the mask has an end point or if it is infinite.
        /// </summary>
        public bool HasEndPoint;

        /// <summary>
        /// A collection of key frames.
        /// </summary>
        public List<KeyFrameState> KeyFrameStates = new List<KeyFrameState>();
        #endregion
    }
}
