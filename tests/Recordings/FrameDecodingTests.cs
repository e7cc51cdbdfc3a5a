using System;
using Autofac;
using CameraCompanion.Recordings.Private.FrameDecoding;
using Telvonex.MediaStreaming;
using Xunit;

namespace Tests.Recordings
{
    /// <summary>
    /// The scrubbing service's frame decoder gives no bitmap, rather than an error, for frames it
    /// cannot decode. (A decodable frame gives a bitmap only on Windows: the DirectShow decoders
    /// and GDI+ are not on this machine.)
    /// </summary>
    public class FrameDecodingTests
    {
        [Fact]
        public void FramesThatCannotBeDecodedGiveNoBitmap()
        {
            var decoder = Tests.Cameras.ProgramContainer.Build().Resolve<IFrameToBitmapDecoder>();
            var frames = new[] { new MediaFrame(MajorFormat.Video, true, false, new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc), new byte[] { 0, 0, 0, 1, 0x65 }) };

            Assert.Null(decoder.TryDecode(frames, new TelvonexMediaType(MajorFormat.Video, VideoEncoding.H264, new Resolution(640, 480), new byte[] { 1, 2, 3 })));
            Assert.Null(decoder.TryDecode(frames, new TelvonexMediaType(MajorFormat.Video, null, new Resolution(640, 480), null)));
        }
    }
}
