using System;

namespace CameraCompanion.Media.StreamingSessions
{
    /// <summary>
    /// A client got its stream from a connection point.
    /// </summary>
    public class StreamingClientConnectedEventArgs : EventArgs
    {
        public StreamingClientConnectedEventArgs(ConnectionPoint connectionPoint)
        {
            this.ConnectionPoint = connectionPoint;
        }

        public ConnectionPoint ConnectionPoint { get; }
    }
}
