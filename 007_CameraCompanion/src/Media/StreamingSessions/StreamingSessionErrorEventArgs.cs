/*
 * Event data for a failed streaming session: the connection point that was used and the error,
 * both fixed at construction.
 */
using System;

namespace CameraCompanion.Media.StreamingSessions
{
    /// <summary>
    /// Streaming from a connection point failed.
    /// </summary>
    public class StreamingSessionErrorEventArgs : EventArgs
    {
        public StreamingSessionErrorEventArgs(ConnectionPoint connectionPoint, StreamingSessionError error)
        {
            this.ConnectionPoint = connectionPoint;
            this.Error = error;
        }

        public ConnectionPoint ConnectionPoint { get; }

        public StreamingSessionError Error { get; }
    }
}
