// Stand-in for the maker's media streaming library (Telvonex.MediaStreaming.RtspClient.HttpConnection): RTSP over HTTP to a device. No device is reached: a chain built on it fails when it starts.
using System;
using System.Net;
using System.Net.Security;
using Telvonex.MediaStreaming;

namespace Telvonex.MediaStreaming.RtspClient.HttpConnection
{
    public class HttpConnectionConfiguration
    {
        public HttpConnectionConfiguration(Uri uri, NetworkCredential credentials, TimeSpan connectTimeout, TimeSpan keepConnectionTimeout, string userAgent, bool allowBasicAuthentication, RemoteCertificateValidationCallback certificateCallback, int? contentLength = null)
        {
            this.Uri = uri;
            this.Credentials = credentials;
            this.ConnectTimeout = connectTimeout;
            this.KeepConnectionTimeout = keepConnectionTimeout;
            this.UserAgent = userAgent;
            this.AllowBasicAuthentication = allowBasicAuthentication;
            this.CertificateCallback = certificateCallback;
            this.ContentLength = contentLength;
        }

        public Uri Uri { get; }

        public NetworkCredential Credentials { get; }

        public TimeSpan ConnectTimeout { get; }

        public TimeSpan KeepConnectionTimeout { get; }

        public string UserAgent { get; }

        public bool AllowBasicAuthentication { get; }

        public RemoteCertificateValidationCallback CertificateCallback { get; }

        public int? ContentLength { get; }
    }

    public class HttpRtspClientConfiguration
    {
        public HttpRtspClientConfiguration(RtspClientSessionParameters sessionParameters, HttpConnectionConfiguration httpConfiguration, ClockDriftSettings clockDriftSettings, int maxRtpSequenceNumberGap, DateTime? streamStartTime = null, TimeSpan? startOffset = null, bool discardAudio = false, double defaultFrameRate = 30.0, int requestTimeout = 30)
        {
            this.SessionParameters = sessionParameters;
            this.HttpConfiguration = httpConfiguration;
            this.ClockDriftSettings = clockDriftSettings;
            this.MaxRtpSequenceNumberGap = maxRtpSequenceNumberGap;
            this.StreamStartTime = streamStartTime;
            this.StartOffset = startOffset;
            this.DiscardAudio = discardAudio;
            this.DefaultFrameRate = defaultFrameRate;
            this.RequestTimeout = requestTimeout;
        }

        public RtspClientSessionParameters SessionParameters { get; }

        public HttpConnectionConfiguration HttpConfiguration { get; }

        public ClockDriftSettings ClockDriftSettings { get; }

        public int MaxRtpSequenceNumberGap { get; }

        public DateTime? StreamStartTime { get; }

        public TimeSpan? StartOffset { get; }

        public bool DiscardAudio { get; }

        public double DefaultFrameRate { get; }

        public int RequestTimeout { get; }
    }

    public static class HttpRtspClientInitializer
    {
        /// <summary>Sets the thread's source to the RTSP connection; the stand-in's connection reaches no device.</summary>
        public static void InitializeHttpRtspClient(ByteFilterThread filterThread, IWriteFilter<MediaFrame> output, HttpRtspClientConfiguration configuration)
        {
            var source = new UnreachableSource(configuration.HttpConfiguration.Uri);
            filterThread.Source = source;
            filterThread.Input = source;
            filterThread.Output = new DiscardingWriter(output);
        }

        private class UnreachableSource : IByteReadFilter
        {
            private readonly Uri uri;

            public UnreachableSource(Uri uri)
            {
                this.uri = uri;
            }

            public void Start()
            {
                throw new ContactException($"Could not connect to {this.uri}: no device is reachable from this build.");
            }

            public byte[] Read()
            {
                return null;
            }

            public int Read(byte[] buffer, int offset, int count)
            {
                return 0;
            }

            public void EndStreaming()
            {
            }

            public void AbortStreaming()
            {
            }

            public FilterInfo GetFilterInfo()
            {
                return new FilterInfo(nameof(UnreachableSource), this.GetHashCode());
            }
        }

        private class DiscardingWriter : IWriteFilter<byte[]>
        {
            private readonly IWriteFilter<MediaFrame> output;

            public DiscardingWriter(IWriteFilter<MediaFrame> output)
            {
                this.output = output;
            }

            public void Start()
            {
                this.output.Start();
            }

            public void Stop()
            {
                this.output.Stop();
            }

            public void Write(byte[] item)
            {
            }

            public FilterInfo GetFilterInfo()
            {
                return new FilterInfo(nameof(DiscardingWriter), this.GetHashCode());
            }
        }
    }
}
