/*
 * Checks the recording search service and playback service built from the program container. The
 * SearchService helper replaces three registrations: a camera service listing two views of one
 * serial, a recorded video provider that always names that serial's device, and a converter that
 * maps it to the recorder under test. Each search test fills that recorder's RecordingList on its
 * device host. Search raises SearchStarted before returning, with one result task per camera id
 * that the test then awaits. The playback test swaps in a scheduler that counts PlayRecording
 * calls and a clock that answers null.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Cameras;
using CameraCompanion.Media.StreamProfiles;
using CameraCompanion.Recordings;
using CameraCompanion.Recordings.ActionRules.RecordingGroups;
using CameraCompanion.Recordings.Playback;
using CameraCompanion.Recordings.RecordedVideoProvider;
using CameraCompanion.Recordings.Timeline;
using Telvonex.Vapix;
using Telvonex.Vapix.Recordings;
using Autofac;
using Xunit;

namespace Tests.Recordings
{
    /// <summary>
    /// Playback's search: the date picker's search runs one search per camera on the device that
    /// records it (the device stand-in's recording list), and the timeline and scheduler take
    /// the results from SearchStarted.
    /// </summary>
    public class RecordingSearchTests
    {
        private static readonly DateTime Day = new DateTime(2026, 12, 13, 0, 0, 0, DateTimeKind.Utc);
        private readonly Camera camera = new Camera((global::Common.SerialNumber)"ACCC8E5E0001", 0);
        /// <summary>
        /// Same serial as camera but view 1, so it is a separate camera whose recordings must not
        /// mix with view 0's.
        /// </summary>
        private readonly Camera secondView = new Camera((global::Common.SerialNumber)"ACCC8E5E0001", 1);

        [Fact]
        public async Task SearchFindsTheCamerasRecordingsOfTheDayOnItsRecorder()
        {
            var recorder = new VapixDevice("recorder-of-search-test", 80, null);
            var list = Tests.Devices.DevicesContainer.SetUp(recorder.Address).Items<VapixRecording>("RecordingList");
            // Of the four recordings, only "motion" and "ongoing" belong to view 0 within the
            // searched day. "other view" belongs to view 1, and "yesterday" ends before the
            // interval starts.
            list.Add(Recorded("motion", this.camera, RecordingMode.Motion, Day.AddHours(1), Day.AddHours(2)));
            list.Add(Recorded("other view", this.secondView, RecordingMode.Motion, Day.AddHours(3), Day.AddHours(4)));
            list.Add(Recorded("yesterday", this.camera, RecordingMode.Motion, Day.AddHours(-5), Day.AddHours(-4)));
            // No stop time, so Recorded marks it as still recording.
            list.Add(Recorded("ongoing", this.camera, RecordingMode.Continuous, Day.AddHours(5), null));

            SearchStartedEventArgs started = null;
            var service = this.SearchService(recorder);
            service.SearchStarted += (sender, e) => started = e;
            // The asserts below read started at once, so SearchStarted must already have fired
            // when Search returns.
            service.Search(new DateTimeInterval(Day, Day.AddDays(1)), CancellationToken.None);

            // One result task per camera, both views included.
            Assert.Equal(2, started.SearchResultTasks.Count);
            var result = await started.SearchResultTasks[this.camera.Id];
            Assert.Equal(SearchResultType.Ok, result.ResultType);
            Assert.Equal(new[] { "motion", "ongoing" }, result.FoundRecordings.Select(r => r.RecordingId));
            // The category is taken from the RecordingMode carried in the recording group id.
            Assert.Equal(RecordingCategory.Motion, result.FoundRecordings[0].RecordingCategory);
            Assert.Equal(RecordingCategory.Continuous, result.FoundRecordings[1].RecordingCategory);
            // A recording that is still running is reported as stopping at the search's own time.
            Assert.Equal(started.SearchTime, result.FoundRecordings[1].StopTime);
        }

        [Fact]
        public async Task StoppedSearchReportsCanceled()
        {
            SearchStartedEventArgs started = null;
            var service = this.SearchService(new VapixDevice("recorder-of-canceled-search", 80, null));
            service.SearchStarted += (sender, e) => started = e;
            // The token is already cancelled, so the result must be Canceled without any
            // recordings on the recorder.
            service.Search(new DateTimeInterval(Day, Day.AddDays(1)), new CancellationToken(true));

            Assert.Equal(SearchResultType.Canceled, (await started.SearchResultTasks[this.camera.Id]).ResultType);
        }

        [Fact]
        public void PlayAfterAPauseWhereTheCameraHasNoRecordingStartsOne()
        {
            // Counts the scheduler's PlayRecording calls.
            var started = 0;
            var container = Tests.Cameras.ProgramContainer.Build(builder =>
            {
                builder.RegisterInstance(Double<CameraCompanion.Recordings.Playback.Scheduling.IScheduleService>.Answering((name, args) =>
                    name == nameof(CameraCompanion.Recordings.Playback.Scheduling.IScheduleService.PlayRecording) ? ++started > 0 : null));
                builder.RegisterInstance(Double<IClockService>.Answering((name, args) => null));
            });
            var playback = container.Resolve<IPlaybackService>();
            // The camera is chosen where nothing is recorded, so playback waits paused; a pause then
            // (as an export's) leaves nothing to resume.
            playback.SetSelectedCamera(this.camera);
            playback.Pause();

            playback.Play();

            // Play starts exactly one recording, rather than resuming nothing or starting twice.
            Assert.Equal(1, started);
            Assert.Equal(PlaybackState.Playing, playback.CurrentState);
        }

        private IRecordingSearchService SearchService(VapixDevice recorder)
        {
            // The program's registrations (the device stand-in's recording client among them); the
            // session's cameras, the recorder and its address are the test's.
            var container = Tests.Cameras.ProgramContainer.Build(builder =>
            {
                // Every camera service member answers the same two-camera list.
                builder.RegisterInstance(Double<ICameraService>.Answering((name, args) => ImmutableList.Create(this.camera, this.secondView)));
                // Whatever camera is asked about, the recording device has serial ACCC8E5E0001.
                builder.RegisterInstance(Double<IRecordedVideoProviderService>.Answering((name, args) =>
                    Task.FromResult(new CameraCompanion.Devices.Device((global::Common.SerialNumber)"ACCC8E5E0001"))));
                builder.RegisterInstance(Double<IToVapixDeviceConverter>.Answering((name, args) => recorder));
            });
            return container.Resolve<IRecordingSearchService>();
        }

        /// <summary>
        /// The recording group id combines the camera, high quality and the mode, which is how
        /// search ties a recording to a camera view and category. A null stop gives
        /// RecordingStatus.Recording, otherwise Stopped.
        /// </summary>
        private static VapixRecording Recorded(string id, Camera camera, RecordingMode mode, DateTime start, DateTime? stop) =>
            new VapixRecording(id, "SD_DISK", "1", RecordingGroupId.Create(camera, StreamProfileQuality.High, mode), start, stop,
                1920, 1080, 30, stop == null ? RecordingStatus.Recording : RecordingStatus.Stopped, false);
    }
}
