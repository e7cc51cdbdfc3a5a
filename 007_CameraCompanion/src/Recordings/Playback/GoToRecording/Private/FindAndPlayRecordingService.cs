/*
 * Takes a device serial number, video source index and timestamp, and brings the playback view to
 * that moment, then starts playback. The public method resolves the camera, rejects cases where
 * the recording cannot be played, sets the date picker and camera selection, and hands off to the
 * private overload. That overload places the timeline at the UTC timestamp, retrying with delays
 * until a clip appears. It then starts a background task that calls Play repeatedly until the
 * playback state becomes Playing. Problems along the way are reported through notification popups
 * rather than exceptions.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Common;
using CameraCompanion.ApplicationWindow.Information;
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.ErrorStatus;
using CameraCompanion.Cameras.Status;
using CameraCompanion.Common.Delay;
using CameraCompanion.Devices.Storage;
using CameraCompanion.Properties;
using CameraCompanion.Common;
using CameraCompanion.Recordings.Timeline;
using CameraCompanion.Recordings.Thumbnails;
using CameraCompanion.Recordings.ToolBar;

namespace CameraCompanion.Recordings.Playback.GoToRecording.Private
{
  internal class FindAndPlayRecordingService : IFindAndPlayRecordingService
  {
    /// <summary>
    /// Upper bound on Play attempts; with the 2-second wait before each attempt, playback is given
    /// up to about 16 seconds to start.
    /// </summary>
    private const int MaxPlayRecordingRetries = 8;
    /// <summary>
    /// Upper bound on timeline repositioning attempts in the retry loop, each preceded by a
    /// 2-second wait.
    /// </summary>
    private const int MaxFindingRecordingRetries = 8;
    /// <summary>
    /// Minimum zoom applied once a clip is found; a higher zoom the user already chose is kept.
    /// </summary>
    private const int DesiredZoomLevel = 256;
    private readonly TimeSpan timeToWaitForTimeline = TimeSpan.FromSeconds(2);
    private readonly TimeSpan timeToWaitForClipToLoad = TimeSpan.FromSeconds(2);
    private readonly TimeSpan finalWaitingTimeForClipToLoad = TimeSpan.FromSeconds(5);
    private readonly TimeSpan timeToWaitForClipToStart = TimeSpan.FromSeconds(2);
    private readonly IPlaybackService playbackService;
    private readonly IDatePickerControlViewModel datePickerControlViewModel;
    private readonly ITimelineService timelineService;
    private readonly IDelayService delayService;
    private readonly ICameraService cameraService;
    private readonly ICameraSelectionControlViewModel cameraSelectionControlViewModel;
    private readonly ITimelineControlViewModel timelineControlViewModel;
    private readonly IConfigurationStatusService configurationStatusService;
    private readonly INotificationPopupService notificationPopupService;
    private readonly ISelectedStorageService selectedStorageService;

    public FindAndPlayRecordingService(IPlaybackService playbackService, IDatePickerControlViewModel datePickerControlViewModel,
      ITimelineService timelineService, IDelayService delayService, ICameraService cameraService, ICameraSelectionControlViewModel cameraSelectionControlViewModel,
      ITimelineControlViewModel timelineControlViewModel, IConfigurationStatusService configurationStatusService, INotificationPopupService notificationPopupService,
      ISelectedStorageService selectedStorageService)
    {
      this.playbackService = playbackService;
      this.datePickerControlViewModel = datePickerControlViewModel;
      this.timelineService = timelineService;
      this.delayService = delayService;
      this.cameraService = cameraService;
      this.cameraSelectionControlViewModel = cameraSelectionControlViewModel;
      this.timelineControlViewModel = timelineControlViewModel;
      this.configurationStatusService = configurationStatusService;
      this.notificationPopupService = notificationPopupService;
      this.selectedStorageService = selectedStorageService;
    }

    /// <summary>
    /// The order of steps matters: validation runs before any UI state changes, so a rejected
    /// request leaves the date and camera selection untouched.
    /// </summary>
    public async Task GoToAndPlayRecordingAsync(SerialNumber serialNumber, uint videoSourceIndex, DateTime timestamp, CancellationToken ct)
    {
      if (!TryGetCameraToSelect(serialNumber, videoSourceIndex, out var camera))
      {
        Log.Warn($"Finding recording clip: Failed to get camera for {serialNumber}.");
        notificationPopupService.CreateNotificationPopup(Resources.EventListErrors_CameraNotFound_Title,
          Resources.EventListErrors_CameraNotFound_Content);
        return;
      }

      if (await CheckForErrorsAsync(camera, timestamp))
      {
        Log.Warn($"Unable to play clip from {serialNumber} due to an error with the recording.");
        return;
      }

     Log.Debug($"Try to play recording for:  Timestamp: {timestamp}. Serial: {serialNumber}.");

      // This must be computed before CurrentDate is assigned, because the assignment changes the
      // value it compares against.
      bool isDifferentDay = datePickerControlViewModel.CurrentDate.Date != timestamp.Date;
      datePickerControlViewModel.CurrentDate = timestamp;
      SelectCamera(camera);
      if (isDifferentDay)
      {
        // Moving to another day makes the timeline load a different set of clips, so positioning
        // is delayed; staying on the same day skips this wait.
        await delayService.WaitAsync(timeToWaitForTimeline, ct);
      }

      await GoToAndPlayRecordingAsync(serialNumber, timestamp, ct);
    }

    /// <summary>
    /// Takes the first camera of the device whose VideoSourceIndex matches, and returns false when
    /// the device has no such camera.
    /// </summary>
    private bool TryGetCameraToSelect(SerialNumber serialNumber, uint videoSourceIndex, out Camera cameraToSelect)
    {
      var connectedCameras = cameraService.GetCamerasForDevice(serialNumber);
      cameraToSelect = connectedCameras.FirstOrDefault(c => c.VideoSourceIndex == videoSourceIndex);

      return cameraToSelect != null;
    }

    /// <summary>
    /// If no camera entry in the selection view model has a matching Id, the selection is silently
    /// left unchanged.
    /// </summary>
    private void SelectCamera(Camera camera)
    {
      var cameraPlaybackVm = cameraSelectionControlViewModel.Cameras.FirstOrDefault(c => c.Camera.Id == camera.Id);
      if (cameraPlaybackVm != null)
      {
        cameraSelectionControlViewModel.SelectedCamera = cameraPlaybackVm;
      }
    }

    private async Task GoToAndPlayRecordingAsync(SerialNumber serialNumber, DateTime timestamp, CancellationToken ct)
    {
      var universalTimestamp = timestamp.ToUniversalTime();
      // Thanks to short-circuiting, the slower refresh-and-retry path runs only when the immediate
      // positioning finds no clip.
      if (!GoToRecording(universalTimestamp) && !await WaitAndGoToRecordingAsync(universalTimestamp))
      {
        Log.Warn($"Could not find the recording for: Timestamp: {timestamp}. Serial: {serialNumber}.");

        notificationPopupService.CreateNotificationPopup(Resources.EventListErrors_RecordingNotFound_Title,
          Resources.EventListErrors_RecordingNotFound_Content);
        return;
      }

      Log.Debug($"Found the recording for: Timestamp: {timestamp}. Serial: {serialNumber}.");

      if (timelineControlViewModel.ZoomLevel < DesiredZoomLevel)
      {
        timelineControlViewModel.ZoomLevel = DesiredZoomLevel;
      }

      // PlayRecording returns without awaiting playback, so this method completes before the clip
      // has started.
      PlayRecording(serialNumber, timestamp, ct);
    }

    private void PlayRecording(SerialNumber serialNumber, DateTime timestamp, CancellationToken ct)
    {
      var timelinePosition = timelineService.Position;

      // When the state is already Playing and the timeline day is unchanged since it was read, no
      // further play attempt is started.
      if (playbackService.CurrentState == PlaybackState.Playing)
      {
        if (timelineService.Position.DayOfYear == timelinePosition.DayOfYear)
        {
          Log.Debug($"Recording is already playing: Timestamp: {timestamp}. Serial: {serialNumber}.");
          return;
        }
      }


      // The retry loop runs on a background task that is not awaited, so the caller is not blocked
      // for up to 16 seconds.
      Task.Run(() => TryPlayRecordingAsync(serialNumber, timestamp, ct), ct).FailOnFaulted();
    }

    private async Task TryPlayRecordingAsync(SerialNumber serialNumber, DateTime timestamp, CancellationToken ct)
    {
      var startClipRetries = 0;
      // As a do-while loop, it always waits once and calls Play at least once, even when playback
      // is already running.
      do
      {
        await delayService.WaitAsync(timeToWaitForClipToStart, ct);
        startClipRetries++;
        Log.Debug($"Playback status: {playbackService.CurrentState}. Playback attempt: {startClipRetries} for: Timestamp: {timestamp}. Serial: {serialNumber}.");
        playbackService.Play();
      } while (playbackService.CurrentState != PlaybackState.Playing && startClipRetries < MaxPlayRecordingRetries);

      // A popup appears only if all attempts ran out without reaching the Playing state.
      if (playbackService.CurrentState != PlaybackState.Playing)
      {
        notificationPopupService.CreateNotificationPopup(Resources.EventListErrors_UnknownError_Title,
          Resources.EventListErrors_UnknownError_Content);
      }

      Log.Info($"Playback status: {playbackService.CurrentState}. Number of playback attempts: {startClipRetries} for: Timestamp: {timestamp}. Serial: {serialNumber}.");
    }

    /// <summary>
    /// Returns true when playback must not be attempted. Storage is checked first, because the
    /// expiry check later reads storage.CleanupMaxAge.
    /// </summary>
    private async Task<bool> CheckForErrorsAsync(Camera camera, DateTime timestamp)
    {
      var storage = await selectedStorageService.GetSelectedStorageAsync(camera.Id);
      if (storage == null)
      {
        notificationPopupService.CreateNotificationPopup(Resources.EventListErrors_RecorderUnavailable_Title,
          Resources.EventListErrors_RecorderUnavailable_Content);
        return true;
      }

      var configStatusNotification = configurationStatusService.TryGetCurrentStatus(camera.Id);
      if (configStatusNotification != null && configStatusNotification.HasError &&
          configStatusNotification.Error is RecordedVideoProviderError)
      {
        notificationPopupService.CreateNotificationPopup(Resources.EventListErrors_RecorderUnavailable_Title,
          Resources.EventListErrors_RecorderUnavailable_Content);
        return true;
      }

      var currentDate = DateTime.Now;
      // TimeSpan.Days truncates the difference. With a CleanupMaxAge of 7, a recording 8 days and
      // 3 hours old gives 8 > 7 and counts as expired, while one 7 days and 23 hours old gives 7
      // and does not. A CleanupMaxAge of 0 turns the check off.
      var recordingAgeDays = (currentDate - timestamp).Days;
      if (storage.CleanupMaxAge != 0 && recordingAgeDays > storage.CleanupMaxAge)
      {
        notificationPopupService.CreateNotificationPopup(Resources.EventListErrors_RecordingExpired_Title,
          Resources.EventListErrors_RecordingExpired_Content);
        return true;
      }

      return false;
    }

    /// <summary>
    /// Success is judged right after the Position setter, so this only detects a clip that is
    /// already loaded at that position.
    /// </summary>
    private bool GoToRecording(DateTime timestamp)
    {
      timelineService.Position = timestamp;
      return timelineService.RecordingClip != null;
    }

    /// <summary>
    /// Refreshes the date picker, waits 2 seconds and tries once more before entering the polling
    /// loop. None of these waits receive the cancellation token.
    /// </summary>
    private async Task<bool> WaitAndGoToRecordingAsync(DateTime timestamp)
    {
      await this.datePickerControlViewModel.RefreshCommandAsync.ExecuteAsync(null);
      await delayService.WaitAsync(timeToWaitForClipToLoad);

      if (GoToRecording(timestamp))
      {
        return true;
      }

      // wait maxtries * timeToWaitForClipToLoad or until the clip is found
      bool isGoingToNewRecording;
      var findClipRetries = 0;
      do
      {
        await delayService.WaitAsync(timeToWaitForClipToLoad);
        timelineService.Position = timestamp;
        findClipRetries++;
        // The loop continues only while there is still no clip, the timeline position still equals
        // the requested timestamp, and fewer than 8 attempts have run. If something else moves the
        // position, the loop stops early.
        isGoingToNewRecording =
          timelineService.RecordingClip == null && timelineService.Position == timestamp &&
          findClipRetries < MaxFindingRecordingRetries;
      } while (isGoingToNewRecording);

      // In the worst case the total wait is 2 s + 8 × 2 s + 5 s = 23 seconds. The last check does
      // not set the position again; it only reads RecordingClip.
      if (timelineService.RecordingClip == null)
      {
        await delayService.WaitAsync(finalWaitingTimeForClipToLoad);
      }

      return timelineService.RecordingClip != null;
    }
  }
}
