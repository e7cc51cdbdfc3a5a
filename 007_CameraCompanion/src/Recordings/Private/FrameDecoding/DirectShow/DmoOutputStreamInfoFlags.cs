/*
 * Bit flags from GetOutputStreamInfo; Discardable and Optional mark outputs a caller may skip.
 */
using System;

namespace CameraCompanion.Recordings.Private.FrameDecoding.DirectShow
{
    [Flags]
    internal enum DmoOutputStreamInfoFlags
    {
        None = 0,
        WholeSamples = 0x1,
        SingleSamplePerBuffer = 0x2,
        FixedSampleSize = 0x4,
        Discardable = 0x8,
        Optional = 0x10
    }
}
