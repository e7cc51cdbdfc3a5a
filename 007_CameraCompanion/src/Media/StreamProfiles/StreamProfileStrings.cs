/*
 * Holds the keys, separators and flag values for stream profile parameter strings written as
 * key=value pairs joined by '&', for example audio=1&fps=15.
 */
namespace CameraCompanion.Media.StreamProfiles
{
    /// <summary>
    /// Contains parameter names and values for stream profiles.
    /// </summary>
    internal static class StreamProfileStrings
    {
        public const char Separator = '&';

        public const char EqualsSign = '=';

        public const string Audio = "audio";

        /// <summary>
        /// On/off settings are written as "1" and "0" rather than as true/false words.
        /// </summary>
        public const string Enabled = "1";

        public const string Disabled = "0";

        public const string VideoCodec = "videocodec";

        /// <summary>
        /// Resolution, FrameRate, VideoCodec, Camera, Device and Audio share their key text with
        /// the matching MediaUrlDefinitions constants.
        /// </summary>
        public const string Resolution = "resolution";

        public const string FrameRate = "fps";

        public const string Camera = "camera";

        public const string Device = "device";

        public const string ZipStreamStrength = "videozstrength";

        public const string ZipStreamGopMode = "videozgopmode";

        public const string ZipStreamMaxGopLength = "videozmaxgoplength";

        public const string ZipStreamFpsMode = "videozfpsmode";

        public const string ZipStreamFrameSkipMode = "videoframeskipmode";

        /// <summary>
        /// Same key text as MediaUrlDefinitions.VideoKeyFrameIntervalParameter.
        /// </summary>
        public const string GopLength = "videokeyframeinterval";
    }
}
