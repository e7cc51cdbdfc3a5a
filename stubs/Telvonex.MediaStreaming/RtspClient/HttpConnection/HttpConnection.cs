// Stand-in for the maker's media streaming library (Telvonex.MediaStreaming.RtspClient.HttpConnection): RTSP over HTTP to a device; the devices are stand-ins (Telvonex.Vapix DeviceHost), so the session's stream is computed from what it asks for.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml.Linq;
using Telvonex.MediaStreaming;
using Telvonex.Vapix;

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
        /// <summary>Sets the thread's source to an RTSP session with the device at the connection's host, and its output to the depacketizer that makes frames of the session's packets.</summary>
        public static void InitializeHttpRtspClient(ByteFilterThread filterThread, IWriteFilter<MediaFrame> output, HttpRtspClientConfiguration configuration)
        {
            var source = new DeviceSession(configuration);
            filterThread.Source = source;
            filterThread.Input = source;
            filterThread.Output = new Depacketizer(output);
        }

        /// <summary>
        /// The session with a stand-in device (Telvonex.Vapix DeviceHost): a device the host does
        /// not hold cannot be reached. A held device sends the stream the session address asks
        /// for: the media types (H.264 at the asked resolution), then, unless video is off, the
        /// video info (the transformation from sensor to video, and from metadata to video: a
        /// rotation by the asked rotation, else by the camera's Image.I#.Appearance.Rotation
        /// parameter) and frames at the asked frame rate (else the configuration's default) from
        /// the asked start time (else now), paced as they fall due. A frame's bytes name the
        /// device, the camera and the frame, not real video. The metadata stream (video off) carries, on subscription, the
        /// device's stateful system-ready event (ready "1" unless a restart keeps the device away).
        /// Each packet is the frame's major format, sync flag and start time ticks, then its bytes.
        /// </summary>
        private class DeviceSession : IByteReadFilter
        {
            private readonly Uri uri;
            private readonly NameValueCollection query;
            private readonly double frameRate;
            private readonly ManualResetEventSlim aborted = new ManualResetEventSlim();
            private readonly DateTime start;
            private readonly NetworkCredential credentials;
            private DeviceRecord device;
            private long index = -1;

            public DeviceSession(HttpRtspClientConfiguration configuration)
            {
                this.uri = configuration.HttpConfiguration.Uri;
                this.credentials = configuration.HttpConfiguration.Credentials;
                this.query = HttpUtility.ParseQueryString(configuration.SessionParameters.SessionUri.Query);
                this.frameRate = double.TryParse(this.query["fps"], NumberStyles.Float, CultureInfo.InvariantCulture, out var fps) && fps > 0 ? fps : configuration.DefaultFrameRate;
                this.start = configuration.StreamStartTime ?? DateTime.UtcNow;
            }

            public void Start()
            {
                // The device held at the address, or carried by the cloud relay at the address's port.
                this.device = DeviceHost.At(new VapixDevice(this.uri.Host, this.uri.Port, this.credentials));
                if (this.device == null)
                {
                    throw new ContactException($"Could not connect to {this.uri}: no device there.");
                }
            }

            public byte[] Read()
            {
                if (this.index++ < 0)
                {
                    var size = (this.query["resolution"] ?? string.Empty).Split('x');
                    var resolution = size.Length == 2 && int.TryParse(size[0], out var width) && int.TryParse(size[1], out var height) ? new Resolution(width, height) : null;
                    var types = new TelvonexMediaTypeService().CreateMediaTypeFrame(new TelvonexMediaType(MajorFormat.Video, VideoEncoding.H264, resolution, null));
                    return Packet(types.MajorFormat, true, this.start, types.GetData());
                }

                if (this.query["video"] == "0")
                {
                    if (this.index == 1)
                    {
                        return Packet(MajorFormat.Metadata, true, DateTime.UtcNow, SystemReadyEvent(!this.device.IsRestarting));
                    }

                    this.aborted.Wait();
                    return null;
                }

                if (this.index == 1)
                {
                    return Packet(MajorFormat.VideoInfo, true, this.start, this.VideoInfo());
                }

                var frame = this.index - 1;
                var time = this.start.AddTicks((long)((frame - 1) * TimeSpan.TicksPerSecond / this.frameRate));
                return this.aborted.Wait(time > DateTime.UtcNow ? time - DateTime.UtcNow : TimeSpan.Zero) ? null
                    : Packet(MajorFormat.Video, (frame - 1) % Math.Max(1, (long)this.frameRate) == 0, time, Encoding.UTF8.GetBytes($"{this.uri.Host} camera {this.query["camera"]} frame {frame}"));
            }

            /// <summary>The session hands out whole packets only.</summary>
            public int Read(byte[] buffer, int offset, int count)
            {
                return 0;
            }

            public void EndStreaming()
            {
                this.aborted.Set();
            }

            public void AbortStreaming()
            {
                this.aborted.Set();
            }

            public FilterInfo GetFilterInfo()
            {
                return new FilterInfo(nameof(DeviceSession), this.GetHashCode());
            }

            /// <summary>
            /// The video info frame: two 3x3 matrices (row by row, as doubles, a point being the
            /// row (x, y, 1) in coordinates from -1 to 1), each the rotation of the video.
            /// </summary>
            private byte[] VideoInfo()
            {
                var record = DeviceHost.Of(this.uri.Host);
                string rotation;
                lock (record)
                {
                    var camera = int.TryParse(this.query["camera"], out var number) ? number - 1 : 0;
                    rotation = this.query["rotation"] ?? record.Parameters.GetValueOrDefault($"Image.I{camera}.Appearance.Rotation");
                }

                var (cos, sin) = rotation switch { "90" => (0, 1), "180" => (-1, 0), "270" => (0, -1), _ => (1, 0) };
                var matrix = new double[] { cos, sin, 0, -sin, cos, 0, 0, 0, 1 };
                return matrix.Concat(matrix).SelectMany(BitConverter.GetBytes).ToArray();
            }

            /// <summary>The system-ready event as the device's metadata stream sends it: an ONVIF event message whose data item "ready" is the state.</summary>
            private static byte[] SystemReadyEvent(bool ready)
            {
                XNamespace tt = "http://www.onvif.org/ver10/schema";
                XNamespace wsnt = "http://docs.oasis-open.org/wsn/b-2";
                var message = new XElement(
                    tt + "Message",
                    new XAttribute("UtcTime", DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture)),
                    new XAttribute("PropertyOperation", "Initialized"),
                    new XElement(tt + "Source"),
                    new XElement(tt + "Key"),
                    new XElement(tt + "Data", new XElement(tt + "SimpleItem", new XAttribute("Name", "ready"), new XAttribute("Value", ready ? "1" : "0"))));
                var document = new XElement(
                    tt + "MetadataStream",
                    new XAttribute(XNamespace.Xmlns + "tt", tt),
                    new XAttribute(XNamespace.Xmlns + "wsnt", wsnt),
                    new XElement(tt + "Event", new XElement(wsnt + "NotificationMessage", new XElement(wsnt + "Topic", "tns1:Device/tnsaxis:Status/SystemReady"), new XElement(wsnt + "Message", message))));
                return Encoding.UTF8.GetBytes(document.ToString(SaveOptions.DisableFormatting));
            }

            private static byte[] Packet(MajorFormat majorFormat, bool isSyncPoint, DateTime startTime, byte[] data)
            {
                var packet = new byte[13 + data.Length];
                BitConverter.GetBytes((int)majorFormat).CopyTo(packet, 0);
                packet[4] = isSyncPoint ? (byte)1 : (byte)0;
                BitConverter.GetBytes(startTime.Ticks).CopyTo(packet, 5);
                data.CopyTo(packet, 13);
                return packet;
            }
        }

        private class Depacketizer : IWriteFilter<byte[]>
        {
            private readonly IWriteFilter<MediaFrame> output;

            public Depacketizer(IWriteFilter<MediaFrame> output)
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
                this.output.Write(new MediaFrame((MajorFormat)BitConverter.ToInt32(item, 0), item[4] == 1, false, new DateTime(BitConverter.ToInt64(item, 5), DateTimeKind.Utc), item.AsSpan(13).ToArray()));
            }

            public FilterInfo GetFilterInfo()
            {
                return new FilterInfo(nameof(Depacketizer), this.GetHashCode());
            }
        }
    }
}
