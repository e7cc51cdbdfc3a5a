namespace Telvonex.MediaEngine.Streaming.Data
{
    /// <summary>
    /// Enum defining recommended values for <see cref="GenericStream.H264Quality"/>. The values of Low and High disable frame dropping. 
    /// The <see cref="GenericStream.H264Quality"/> property's value is a combination of one of these values, as well as optionally the AllowFrameDropping flag.
    /// </summary>
    /// <seealso cref="GenericStream.H264Quality"/>
    public enum H264QualityMode
    {
        /// <summary>
        /// Default quality: the same value as <see cref="Dynamic"/>.
        /// </summary>
        Default = Dynamic,

        /// <summary>
        /// Dynamic quality. 
        /// </summary>
        Dynamic = 16,

        /// <summary>
        /// Low quality. 
        /// </summary>
        Low = 0,

        /// <summary>
        /// High quality. 
        /// </summary>
        High = 0x09,

        /// <summary>
        /// Allow frame dropping. This value is a flag, and may be combined with other values (with the logical operator '|').
        /// </summary>
        AllowFrameDropping = 0x100
    }
}
