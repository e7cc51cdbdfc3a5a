/*
 * Drives the main, non-thumbnail playback pane for the camera currently selected in the playback
 * service. Each schedule trigger for that camera carries a full clip and a low-quality clip. Both
 * are stored, and the one matching the user's quality preference is handed to the base class to
 * play. Toggling quality saves the choice to the setting and moves playback to the other clip at
 * the same absolute time. Handlers are attached in OnLoaded and detached in OnUnloaded, and
 * position ticks are forwarded to the clock service.
 */
using System;
using Telvonex.Core.Logging;
using Telvonex.Dewarp;
using Telvonex.UI.UIDispatcher;
using Telvonex.Vapix.Recordings;
using TelvonexVideoElementLib;
using CameraCompanion.Media.Status;
using CameraCompanion.Recordings.Playback;
using CameraCompanion.Recordings.Playback.Scheduling;
using CameraCompanion.Recordings.Scrubbing;
using CameraCompanion.Recordings.Thumbnails;

using Common.Settings;

namespace CameraCompanion.Recordings.Private
{
	internal class MainPlaybackControlViewModel : PlaybackControlViewModel, IMainPlaybackControlViewModel
	{
		private readonly IClockService clockService;
		private readonly IPreferHigherQualityVideoSetting preferHigherQualityVideoSetting;

		/// <summary>
		/// Clip from the latest trigger for this camera, played when high quality is selected.
		/// </summary>
		private RecordingClip recordingClip;
		/// <summary>
		/// Clip from the same trigger, played when high quality is not selected.
		/// </summary>
		private RecordingClip lowQualityClip;

		public MainPlaybackControlViewModel(
			IPlaybackService playbackService,
			IDispatcherService dispatcherService,
			Func<bool, IPlaybackStatusControlViewModel> statusControlViewModelProvider,
			Func<PlaybackVideoParameters, IPlaybackVideoControlViewModel> playbackVideoViewModelProvider,
			IPreferHigherQualityVideoSetting preferHigherQualityVideoSetting,
			IThumbnailDisplayService thumbnailDisplayService,
			IScrubbingControlViewModel scrubbingControlViewModel,
			IClockService clockService) :
			base(playbackService, dispatcherService, statusControlViewModelProvider.Invoke(false), playbackVideoViewModelProvider, thumbnailDisplayService, scrubbingControlViewModel, false)
		{
			this.clockService = clockService;
			this.preferHigherQualityVideoSetting = preferHigherQualityVideoSetting;
			LogInstance.Info();

			// Stored on the base class and copied into each video control that StartPlayback
			// creates.
			this.QualityMode = H264QualityMode.Balanced;
		}

		/// <summary>
		/// Follows the playback service's selection, so it is null whenever no camera is selected.
		/// </summary>
		public override Cameras.Camera Camera => PlaybackService.SelectedCamera;

		/// <summary>
		/// Always true here, so every NewStreamAllowed check in the base class takes the branch
		/// that starts or moves a stream.
		/// </summary>
		public override bool NewStreamAllowed => true;

		public DewarpData DewarpData => PlaybackVideoControlViewModel?.DewarpData;

		public bool IsHighQualitySelected
		{
			get => Get<bool>();
			set
			{
				// Returning on an unchanged value stops a repeated assignment from rewriting the
				// setting and restarting the clip. For example, OnLoaded assigning a stored false
				// while the property is still false does nothing.
				if (IsHighQualitySelected == value)
				{
					return;
				}

				// Set runs before ChangeRecordingQuality so that GetRecordingClipToUse sees the
				// new choice.
				Set(value);
				((IReadWriteSetting<bool>)this.preferHigherQualityVideoSetting).Value = value;
				ChangeRecordingQuality();
			}
		}

		public bool CanTakeSnapshot() => PlaybackVideoControlViewModel != null;

		public override void OnLoaded()
		{
			base.OnLoaded();
			// Assigning through the property also switches a running clip to the stored quality
			// when the value differs.
			IsHighQualitySelected = ((IReadWriteSetting<bool>)this.preferHigherQualityVideoSetting).Value;
			PlaybackService.ScheduleTriggered += OnScheduleTriggered;
			PlaybackService.SelectedCameraChanged += HandleSelectedCameraChanged;
			// With no camera selected there is nothing to play, so the status is cleared and any
			// video control is released.
			if (PlaybackService.SelectedCamera == null)
			{
				StatusControlViewModel.ClearStatus();
				StatusControlViewModel.ReportVideoControlStatus(Media.Video.ActualState.None);
				StopPlayback();
			}

			// Re-applies the clock's current position after the subscriptions above are in place.
			this.clockService.MoveToPosition(this.clockService.Position);
		}

		public override void OnUnloaded()
		{
			base.OnUnloaded();
			PlaybackService.ScheduleTriggered -= OnScheduleTriggered;
			PlaybackService.SelectedCameraChanged -= HandleSelectedCameraChanged;
		}

		protected override void PositionUpdated()
		{
			if (PlaybackVideoControlViewModel != null)
			{
				// The video control's absolute time becomes the clock tick. This is skipped while
				// no control exists.
				this.clockService.UpdateTick(PlaybackVideoControlViewModel.AbsolutePosition);
			}
		}

		protected override void PlaybackStarted()
		{
			// Lets the clock take the ticks that PositionUpdated sends from this point on.
			this.clockService.StartAcceptTickUpdates();
		}

		protected override void PlaybackEnded() => PlaybackService.NotifyPlaybackEnded();

		private void ChangeRecordingQuality()
		{
			// A known position implies a video control exists, which ChangeRecording requires. The
			// target position is the same wall-clock time inside the other clip: playing at
			// 10:05:00 with a clip starting at 10:00:00 gives 00:05:00.
			if (AbsolutePosition.HasValue && this.recordingClip != null && this.recordingClip.RecordingId != this.lowQualityClip.RecordingId)
			{
				RecordingClip recordingClipToUse = GetRecordingClipToUse();
				TimeSpan newPosition = AbsolutePosition.Value - recordingClipToUse.RecordingStartTime;
				ChangeRecording(recordingClipToUse, newPosition);
			}
		}

		private void HandleSelectedCameraChanged(object sender, EventArgs e)
		{
			if (PlaybackService.SelectedCamera == null)
			{
				StopPlayback();
				StatusControlViewModel.ClearStatus();
			}
		}

		private void OnScheduleTriggered(object sender, ScheduleTriggeredEventArgs e)
		{
			// Triggers for other cameras, or arriving when no camera is selected, are ignored.
			if (Camera == null || e.CameraId != Camera.Id)
			{
				return;
			}

			// Both clips are kept so a later quality toggle can switch without waiting for a new
			// trigger.
			this.recordingClip = e.RecordingClip;
			this.lowQualityClip = e.LowQualityClip;

			HandleScheduleTriggered(e, GetRecordingClipToUse());
		}

		private RecordingClip GetRecordingClipToUse()
		{
			return this.IsHighQualitySelected ? this.recordingClip : this.lowQualityClip;
		}
	}
}
