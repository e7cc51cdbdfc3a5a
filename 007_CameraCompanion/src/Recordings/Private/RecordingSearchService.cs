/*
 * Starts a recording search for every known camera at once and reports the running searches to
 * listeners instead of awaiting them. Search fixes one search time, builds one SearchAsync task
 * per camera keyed by camera id, and raises SearchStarted with those tasks. Each task finds the
 * device that records the camera, lists that device's recordings over the interval, keeps the ones
 * belonging to the camera and converts them. Known failures become a result carrying a failure
 * type rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using Telvonex.Vapix.Recordings;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;
using CameraCompanion.Recordings.ActionRules.RecordingGroups;
using CameraCompanion.Recordings.RecordedVideoProvider;
using CameraCompanion.Recordings.Timeline;

namespace CameraCompanion.Recordings.Private
{
    /// <summary>
    /// Searches every camera's recordings over an interval on the device that records the camera,
    /// one task per camera, and hands the tasks to the SearchStarted listeners.
    /// </summary>
    internal class RecordingSearchService : IRecordingSearchService
    {
        private readonly ICameraService cameraService;
        private readonly IRecordedVideoProviderService recordedVideoProviderService;
        private readonly IRecordingClient recordingClient;
        private readonly IToVapixDeviceConverter toVapixDeviceConverter;

        public RecordingSearchService(
            ICameraService cameraService,
            IRecordedVideoProviderService recordedVideoProviderService,
            IRecordingClient recordingClient,
            IToVapixDeviceConverter toVapixDeviceConverter)
        {
            this.cameraService = cameraService;
            this.recordedVideoProviderService = recordedVideoProviderService;
            this.recordingClient = recordingClient;
            this.toVapixDeviceConverter = toVapixDeviceConverter;
        }

        public event EventHandler<SearchStartedEventArgs> SearchStarted;

        public void Search(DateTimeInterval searchInterval, CancellationToken ct)
        {
            // The search time ends recordings still going on and marks where the recorded part of
            // the timeline ends.
            var searchTime = DateTime.UtcNow;
            // ToDictionary throws if two cameras share an id. Each SearchAsync call runs until its
            // first await before the next camera is handled, so every search is already under way
            // when the event is raised.
            var searchTasks = this.cameraService.Cameras
                .ToDictionary(camera => camera.Id, camera => this.SearchAsync(camera, searchInterval, searchTime, ct));
            // With no subscriber the searches still run, but nothing here observes their results.
            this.SearchStarted?.Invoke(this, new SearchStartedEventArgs(searchTasks, searchTime, searchInterval));
        }

        private async Task<RecordingSearchResult> SearchAsync(Camera camera, DateTimeInterval searchInterval, DateTime searchTime, CancellationToken ct)
        {
            // Only the four exception kinds caught below become a result with a failure type; any
            // other exception faults this camera's task.
            try
            {
                var device = await this.recordedVideoProviderService.GetDeviceAsync(camera.SerialNumber, ct);
                var vapixRecordings = await this.recordingClient.ListRecordingsAsync(
                    this.toVapixDeviceConverter.ToVapixDevice(device), null, null, searchInterval.Start, searchInterval.End, ct);
                // A device may hold recordings of several cameras, so only recordings whose
                // recording group names this camera are kept, as RecordingService.IsOf decides.
                IList<Recording> recordings = vapixRecordings
                    .Where(r => RecordingService.IsOf(r, camera))
                    .Select(r => ToRecording(r, device, searchTime))
                    .ToList();
                return new RecordingSearchResult(camera.Id, searchInterval, recordings);
            }
            catch (OperationCanceledException)
            {
                return new RecordingSearchResult(camera.Id, searchInterval, SearchResultType.Canceled);
            }
            catch (InvalidCredentialsException)
            {
                return new RecordingSearchResult(camera.Id, searchInterval, SearchResultType.InvalidCredentials);
            }
            catch (NoContactException)
            {
                return new RecordingSearchResult(camera.Id, searchInterval, SearchResultType.NoContact);
            }
            catch (VapixException e)
            {
                Log.Warn($"Search of recordings of {camera} failed. {e.Message}");
                return new RecordingSearchResult(camera.Id, searchInterval, SearchResultType.VapixError);
            }
        }

        private static Recording ToRecording(VapixRecording recording, Device device, DateTime searchTime)
        {
            RecordingGroupId.TryParse(recording.RecordingGroup, out var groupId);
            var category = groupId.RecordingMode == RecordingMode.Motion ? RecordingCategory.Motion
                : groupId.RecordingMode == RecordingMode.Continuous ? RecordingCategory.Continuous
                : RecordingCategory.Unknown;
            // A recording still running has no stop time, so it is treated as ending at the search
            // time. If its start lies after the search time, the start is used, so the length is
            // never negative. Example: start 10:00 and search 10:05 give stop 10:05; start 10:07
            // and search 10:05 give stop 10:07.
            var stopTime = recording.StopTime ?? (searchTime > recording.StartTime ? searchTime : recording.StartTime);
            return new Recording(recording.RecordingId, device, recording.DiskId, recording.Width, recording.Height,
                recording.FrameRate, recording.StartTime, stopTime, category, recording.Status, recording.Locked);
        }
    }
}
