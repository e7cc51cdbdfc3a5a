/*
 * Status view model for playback. It listens on a playback connection point and exposes
 * streaming-session errors. It takes reports of searching, no recording, search results, video
 * state, no stream and speed ratio, and can stop progress or clear the status.
 */
using CameraCompanion.Media.StreamingSessions;
using CameraCompanion.Media.Video;
using CameraCompanion.Recordings.Playback;

namespace CameraCompanion.Media.Status
{
    internal interface IPlaybackStatusControlViewModel
    {
        bool IsShowingVideo { get; }

        CameraStatusBase Status { get; }

        bool HasStreamingSessionError { get; }

        void StartListening(PlaybackConnectionPoint connectionPoint);

        void StopListening();

        void StopProgress();

        void ReportSearching();

        void ReportNoRecording();

        void ReportSearchResult(SchedulerResult schedulerResult);

        void ReportVideoControlStatus(ActualState videoControlState);

        void ReportNoStream();

        void ClearStatus();

        void ReportSpeedRatio(double speedRatio);
    }
}
