/*
 * SetInputType and SetOutputType options: only test a type, or clear it.
 */
using System;

namespace CameraCompanion.Recordings.Private.FrameDecoding.DirectShow
{
    [Flags]
    internal enum DmoSetTypeFlags
    {
        None = 0,
        TestOnly = 0x1,
        Clear = 0x2
    }
}
