/*
 * XML-serializable rendering options under a Rendering root: decoding mode, render mode,
 * frame-time handling, video and audio jitter buffer durations and a hardware decoder pixel rate
 * limit. XmlSerializer calls this constructor before reading, so any element missing from the
 * input keeps the default set here.
 */
namespace CameraCompanion.Video.VideoViewModels.Private.Video.VideoConfiguration.RenderSettings
{
    using Telvonex.MediaEngine.Streaming.Data;
    using System.Xml.Serialization;

    [XmlRoot("Rendering")]
    public sealed class RenderingSettingsSerializable
    {
        public RenderingSettingsSerializable()
        {
            this.HardwareDecodingMode = HardwareDecodingMode.ForceH264Baseline;
            this.RenderMode = RenderMode.FrameAccurate;
            this.IgnoreFrameTimeInLiveView = false;
            // The jitter buffer durations are unsigned, so a negative number in the XML cannot be
            // read into them.
            this.JitterBufferDuration = 40u;
            this.JitterBufferDurationAudio = 1000u;
            // -1 is handed unchanged to DecoderConfiguration as the pixel rate limit.
            this.HardwareDecoderPixelRateLimit = -1;
        }

        public HardwareDecodingMode HardwareDecodingMode { get; set; }

        public RenderMode RenderMode { get; set; }

        [XmlElement("IgnoreFrameTimeInLiveView")]
        public bool IgnoreFrameTimeInLiveView { get; set; }

        [XmlElement("JitterBufferDuration")]
        public uint JitterBufferDuration { get; set; }

        [XmlElement("JitterBufferDurationAudio")]
        public uint JitterBufferDurationAudio { get; set; }

        [XmlElement("HardwareDecoderPixelRateLimit")]
        public long HardwareDecoderPixelRateLimit { get; set; }
    }
}
