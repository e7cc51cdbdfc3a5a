namespace Telvonex.MediaEngine.Redaction.Data
{
    /// <summary>
    /// A enumeration for the different masking effects.
    /// </summary>
    public enum MaskingEffect
    {
        /// <summary>
        /// No masking effect.
        /// </summary>
        None = 0,

        /// <summary>
        /// Clear masking effect. E.g. no masking.
        /// </summary>
        Clear = 1,

        /// <summary>
        /// Pixelated masking effect.
        /// </summary>
        Pixelated = 2,

        /// <summary>
        /// Black masking effect.
        /// </summary>
        Black = 3
    }
}
