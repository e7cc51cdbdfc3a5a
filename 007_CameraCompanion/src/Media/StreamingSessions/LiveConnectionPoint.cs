/*
 * A connection point for live video. In addition to what the base connection point takes, it
 * carries the live media configuration to stream and a callback that receives data rate updates.
 */
using System;
using CameraCompanion.Media.Streaming;

namespace CameraCompanion.Media.StreamingSessions
{
    /// <summary>
    /// A live video: the media configuration to stream and where its data rate goes.
    /// </summary>
    public class LiveConnectionPoint : ConnectionPoint
    {
        public LiveConnectionPoint(
            MediaServerInformation mediaServerInformation,
            Guid identifier,
            Action<VideoInformation> videoInfoAction,
            Action<DataRate> updateDataRateAction,
            ILiveMediaConfiguration liveMediaConfiguration)
            : base(mediaServerInformation, identifier, videoInfoAction)
        {
            // Both values are stored as given, with no null check.
            this.UpdateDataRateAction = updateDataRateAction;
            this.LiveMediaConfiguration = liveMediaConfiguration;
        }

        public Action<DataRate> UpdateDataRateAction { get; }

        public ILiveMediaConfiguration LiveMediaConfiguration { get; }
    }
}
