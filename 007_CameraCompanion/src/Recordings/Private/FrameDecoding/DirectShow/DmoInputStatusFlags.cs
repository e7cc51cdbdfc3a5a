/*
 * Result of GetInputStatus; AcceptData means the input stream takes more data.
 */
using System;

namespace CameraCompanion.Recordings.Private.FrameDecoding.DirectShow
{
    [Flags]
    internal enum DmoInputStatusFlags
    {
        None = 0,
        AcceptData = 0x1
    }
}
