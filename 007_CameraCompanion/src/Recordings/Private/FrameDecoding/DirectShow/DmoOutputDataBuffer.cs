/*
 * Interop layout of one output buffer descriptor that ProcessOutput fills, with status flags,
 * timestamp and duration.
 */
using System.Runtime.InteropServices;

namespace CameraCompanion.Recordings.Private.FrameDecoding.DirectShow
{
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    internal struct DmoOutputDataBuffer
    {
        [MarshalAs(UnmanagedType.Interface)]
        public IMediaBuffer buffer;

        public DmoOutputDataBufferFlags status;

        public long timestamp;

        public long timelength;
    }
}
