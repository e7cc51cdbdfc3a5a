/*
 * Mediator message carrying one video control state, set once in the constructor and read through
 * VideoControlState.
 */
using Common.Mediating;
using CameraCompanion.Media.Video;

namespace CameraCompanion.Media.Status
{
    class PlaybackStatusNotification : IMediatorData
    {
        public PlaybackStatusNotification(ActualState videoControlState)
        {
            VideoControlState = videoControlState;
        }

        public ActualState VideoControlState { get; }
    }
}
