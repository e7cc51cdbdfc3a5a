using Common.Mediating;
using System;

namespace CameraCompanion.Video.VideoViewModels.Private.Video
{
    /// <summary>
    /// Notified when connecting.
    /// </summary>
    internal sealed class ConnectingNotification : IMediatorData
    {
        public ConnectingNotification(Guid connectionPointId)
        {
            ConnectionPointId = connectionPointId;
        }

        /// <summary>
        /// The connection point identifier.
        /// </summary>
        public Guid ConnectionPointId { get; }
    }
}
