/*
 * Status bits ProcessOutput sets per buffer; InComplete signals that more output remains to be
 * fetched.
 */
using System;

namespace CameraCompanion.Recordings.Private.FrameDecoding.DirectShow
{
    [Flags]
    internal enum DmoOutputDataBufferFlags
    {
        None = 0,
        SyncPoint = 0x1,
        Time = 0x2,
        TimeLength = 0x4,
        InComplete = 0x01000000
    }
}
