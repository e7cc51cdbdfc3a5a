/*
 * ProcessOutput option letting output be discarded when no buffer is supplied.
 */
using System;

namespace CameraCompanion.Recordings.Private.FrameDecoding.DirectShow
{
    [Flags]
    internal enum DmoProcessOutputFlags
    {
        None = 0,
        DiscardWhenNoBuffer = 0x1
    }
}
