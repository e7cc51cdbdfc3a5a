using Telvonex.MediaEngine.Streaming;
using Common.Mediating;
using System;

namespace CameraCompanion.Video.VideoViewModels.Private.Video
{
    /// <summary>
    /// Notified when a connection has succeeded.
    /// </summary>
    internal sealed class ConnectedNotification : IMediatorData
    {
        public ConnectedNotification(Guid connectionPointId, IStreamController streamController)
        {
            ConnectionPointId = connectionPointId;
            StreamController = streamController;
        }

        /// <summary>
        /// The connection point identifier.
        /// </summary>
        public Guid ConnectionPointId { get; }

        /// <summary>
        /// The stream controller.
        /// </summary>
        public IStreamController StreamController { get; }
    }
}
