/*
 * Declares a source of successive reconnection wait intervals that can be reset.
 */
using System;

namespace CameraCompanion.Media.Video
{
    internal interface IReconnectionTimer
    {
        TimeSpan NextReconnectionInterval();

        void Reset();
    }
}
