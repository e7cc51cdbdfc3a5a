namespace CameraCompanion.Media.Streaming.Private.Vapix
{
    /// <summary>
    /// Contains host names and url parameters for vapix media streaming urls.
    /// </summary>
    internal static class MediaUrlDefinitions
    {
        /// <summary>
        /// Media stream request url format.
        /// </summary>
        internal const string MediaRtspUrlFormat = "rtsp://{0}:{1}/telvonex-media/media.amp?{2}";

        /// <summary>
        /// Media stream request url format pointing at a client session of the local device's rtsp stream server.
        /// </summary>
        internal const string RtspClientSessionUrlFormat = "rtsp://127.0.0.1/telvonex-media/media.amp{0}";

        /// <summary>
        /// Camera index in the stream.
        /// </summary>
        internal const string CameraParameter = "camera";

        /// <summary>
        /// Device index in the stream.
        /// </summary>
        internal const string DeviceParameter = "device";

        /// <summary>
        /// Indicates whether a stream should be a pull stream or stream of live content.
        /// </summary>
        internal const string PullParameter = "pull";

        /// <summary>
        /// Recording identifier.
        /// </summary>
        internal const string RecordingIdParameter = "recordingid";

        /// <summary>
        /// Requested frame rate of the stream.
        /// </summary>
        internal const string FrameRateParameter = "fps";

        /// <summary>
        /// Requested resolution of the stream.
        /// </summary>
        internal const string ResolutionParameter = "resolution";

        /// <summary>
        /// Requested compression level of the stream.
        /// </summary>
        internal const string CompressionParameter = "compression";

        /// <summary>
        /// Requested rotation for the stream
        /// </summary>
        internal const string RotationParameter = "rotation";

        /// <summary>
        /// Indicates whether the stream should have a clock overlay.
        /// </summary>
        internal const string ShowClockParameter = "clock";

        /// <summary>
        /// Indicates whether the stream should have a date overlay.
        /// </summary>
        internal const string ShowDateParameter = "date";

        /// <summary>
        /// Indicates whether the stream should have a text overlay.
        /// </summary>
        internal const string ShowTextParameter = "text";

        /// <summary>
        /// Indicates whether the stream should have an image overlay.
        /// </summary>
        internal const string ShowOverlayImageParameter = "overlayimage";

        /// <summary>
        /// Video codec of the stream.
        /// </summary>
        internal const string VideoCodecParameter = "videocodec";

        /// <summary>
        /// Stream profile of the stream.
        /// </summary>
        internal const string StreamProfileParameter = "streamprofile";

        /// <summary>
        /// GOP length of the stream.
        /// </summary>
        internal const string VideoKeyFrameIntervalParameter = "videokeyframeinterval";

        /// <summary>
        /// Indicates whether or not the stream should include audio.
        /// </summary>
        internal const string HasAudioParameter = "audio";

        /// <summary>
        /// Together with EventParameter and EventTopicParamter, these request metadata in the
        /// stream.
        /// </summary>
        internal const string AnalyticsParameter = "analytics";
        internal const string EventParameter = "event";
        internal const string EventTopicParamter = "eventtopic";

        /// <summary>
        /// Value for VideoCodecParameter when the stream is to be MJPEG.
        /// </summary>
        internal const string MjpegVideoCodecValue = "jpeg";

        internal const string Mpeg4VideoCodecValue = "mpeg4";

        internal const string H264VideoCodecValue = "h264";

        /// <summary>
        /// BoundingBoxValue and PolygonValue are the analytics shapes that can be asked for.
        /// </summary>
        internal const string BoundingBoxValue = "box";

        internal const string PolygonValue = "polygon";

        /// <summary>
        /// {0} takes the number of the video source; the pipe joins two topics in a single filter.
        /// </summary>
        internal const string Vmd3EventTopicValueFormat = "onvif:RuleEngine/telvonex:VMD3/vmd3_video_{0}//.|onvif:RuleEngine/telvonex:VMD3/xinternal_1//.";

        /// <summary>
        /// Vmd4 can only work on h264 streams with frame rate 15.
        /// </summary>
        internal const int Vmd4FrameRateValue = 15;
                       
        /// <summary>
        /// Value for overlay enabled. Necessary in some cases because stream is pulled.
        /// </summary>
        internal const string OnValue = "on";
        
        /// <summary>
        /// Values "0" and "1" are used for on and off parameters; OnValue "on" is for overlays.
        /// </summary>
        internal const string DisabledValue = "0";
        internal const string EnabledValue = "1";
    }
}
