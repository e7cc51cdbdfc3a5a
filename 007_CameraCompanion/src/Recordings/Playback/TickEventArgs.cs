/*
 * Carries the clock position for one tick, with a continuation flag that defaults to false.
 */
using System;

namespace CameraCompanion.Recordings.Playback
{
    public class TickEventArgs : EventArgs
    {
        public TickEventArgs(DateTime position, bool isContinuation = false)
        {
            Position = position;
            IsContinuation = isContinuation;
        }

        public DateTime Position { get; private set; }

        public bool IsContinuation { get; private set;  }
    }
}
