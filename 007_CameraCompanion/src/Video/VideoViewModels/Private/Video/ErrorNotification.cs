using Common.Mediating;
using System;

namespace CameraCompanion.Video.VideoViewModels.Private.Video
{
    /// <summary>
    /// Notified when an exception occurs during startup.
    /// </summary>
    internal sealed class ErrorNotification : IMediatorData
    {
        public ErrorNotification(Guid connectionPointId, bool isUnauthorized)
        {
            ConnectionPointId = connectionPointId;
            IsUnauthorized = isUnauthorized;
        }

        /// <summary>
        /// The connection point identifier.
        /// </summary>
        public Guid ConnectionPointId { get; }

        /// <summary>
        /// Whether an unauthorized exception was thrown.
        /// </summary>
        public bool IsUnauthorized { get; }
    }
}
