namespace Telvonex.MediaEngine.Redaction.Data
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Contains all the redaction state for redaction.
    /// </summary>
    public class RedactionState
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RedactionState" /> class.
        /// </summary>
        public RedactionState()
        {
        }
        #endregion

        #region Properties and Fields

        /// <summary>
        /// The guid for redaction state.
        /// </summary>
        public Guid Guid = Guid.NewGuid();

        /// <summary>
        /// The masking effect for the background.
        /// </summary>
        public MaskingEffect BackgroundMaskingEffect;

        /// <summary>
        /// If true the state has been modified since the last time it was read.
        /// </summary>
        public bool IsUpdatedSinceLastRead = true;

        /// <summary>
        /// A collection of mask state.
        /// </summary>
        public List<MaskState> MaskStates = new List<MaskState>();
        #endregion
    }
}
