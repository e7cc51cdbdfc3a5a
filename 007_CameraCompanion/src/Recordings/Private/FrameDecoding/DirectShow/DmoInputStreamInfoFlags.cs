/*
 * Bit flags from GetInputStreamInfo describing how an input stream expects its samples and
 * buffers.
 */
using System;

namespace CameraCompanion.Recordings.Private.FrameDecoding.DirectShow
{
    [Flags]
    internal enum DmoInputStreamInfoFlags
    {
        None = 0,
        WholeSamples = 0x1,
        SingleSamplePerBuffer = 0x2,
        FixedSampleSize = 0x4,
        HoldsBuffers = 0x8
    }
}
