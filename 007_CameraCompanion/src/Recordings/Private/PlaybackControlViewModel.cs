/*
 * Base view model that owns at most one playback video control and drives it from schedule
 * triggers. HandleScheduleTriggered decides on the UI thread whether to report no recording, start
 * a control, reposition the current one, switch its clip or report no stream. StartPlayback builds
 * the control through the provider and wires its events and a property observer. StopPlayback
 * undoes exactly that wiring, so the two must stay in step. Subclasses supply Camera and react
 * through the PositionUpdated, PlaybackStarted and PlaybackEnded hooks. Loading and unloading are
 * serialized by an async lock; unloading also stops the playback service.
 */
using System;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using Telvonex.Vapix.Recordings;

using TelvonexVideoElementLib;

using CameraCompanion.Cameras;
using CameraCompanion.Media.Status;
using CameraCompanion.Media.Video;
using CameraCompanion.Recordings.Playback;
using CameraCompanion.Recordings.Playback.Scheduling;
using CameraCompanion.Recordings.Scrubbing;
using CameraCompanion.Recordings.Thumbnails;

using Microsoft.Win32;

namespace CameraCompanion.Recordings.Private
{
	internal abstract class PlaybackControlViewModel : ViewModelBase, IPlaybackControlViewModel
	{
		/// <summary>
		/// Called once per StartPlayback to create a fresh video control.
		/// </summary>
		private readonly Func<PlaybackVideoParameters, IPlaybackVideoControlViewModel> playbackVideoViewModelProvider;
		private readonly IThumbnailDisplayService thumbnailDisplayService;
		private readonly IDispatcherService dispatcherService;
		private readonly bool isThumbnail;
		/// <summary>
		/// Non-null exactly while a video control is attached. It is set in StartPlayback and
		/// cleared in StopPlayback.
		/// </summary>
		private PropertyObserver<IPlaybackVideoControlViewModel> videoViewModelObserver;

		/// <summary>
		/// Keeps a load and an unload from interleaving their subscribe and unsubscribe steps.
		/// </summary>
		private readonly AsyncLock loadingLock = new AsyncLock();

		public abstract Camera Camera { get; }

		protected ILog LogInstance { get; } = Log.Create();

		protected PlaybackControlViewModel(
			IPlaybackService playbackService,
			IDispatcherService dispatcherService,
			IPlaybackStatusControlViewModel statusControlViewModel,
			Func<PlaybackVideoParameters, IPlaybackVideoControlViewModel> playbackVideoViewModelProvider,
			IThumbnailDisplayService thumbnailDisplayService,
			IScrubbingControlViewModel scrubbingControlViewModel,
			bool isThumbnail)
		{
			this.dispatcherService = dispatcherService;
			this.playbackVideoViewModelProvider = playbackVideoViewModelProvider;
			this.thumbnailDisplayService = thumbnailDisplayService;
			this.isThumbnail = isThumbnail;

			PlaybackService = playbackService;
			StatusControlViewModel = statusControlViewModel;
			ScrubbingControlViewModel = scrubbingControlViewModel;
		}

		/// <summary>
		/// Null when no video control exists, which callers use as the test for "playing".
		/// </summary>
		public DateTime? AbsolutePosition => PlaybackVideoControlViewModel?.AbsolutePosition;

		/// <summary>
		/// When selected, this reports the service's main clip size instead of its own control's
		/// size; otherwise it reports 0.
		/// </summary>
		public double NaturalVideoHeight => IsSelected ? PlaybackService.GetMainVideoClipHeight() : 0;

		public double NaturalVideoWidth => IsSelected ? PlaybackService.GetMainVideoClipWidth() : 0;

		public IPlaybackStatusControlViewModel StatusControlViewModel { get; }

		public IPlaybackVideoControlViewModel PlaybackVideoControlViewModel
		{
			get => Get<IPlaybackVideoControlViewModel>();
			private set
			{
				Set(value);
				// Many public properties read through the control, so replacing it refreshes them
				// all.
				NotifyAllPropertiesChanged();
			}
		}

		public IScrubbingControlViewModel ScrubbingControlViewModel { get; }

		public bool HasAudio => PlaybackVideoControlViewModel != null && PlaybackVideoControlViewModel.HasAudio;

		public bool ReuseControl
		{
			get => Get<bool>();
			set => Set(value);
		}

		public int Volume
		{
			get => Get<int>();
			set
			{
				// The value is kept even with no control, and StartPlayback copies it into the
				// next one.
				Set(value);
				if (PlaybackVideoControlViewModel != null)
				{
					PlaybackVideoControlViewModel.Volume = value;
				}
			}
		}

		/// <summary>
		/// Applied only when a control is created; changing it later does not reach a running
		/// control.
		/// </summary>
		public H264QualityMode QualityMode
		{
			get => Get<H264QualityMode>();
			set => Set(value);
		}

		public virtual bool NewStreamAllowed => this.thumbnailDisplayService.ShowVideoInThumbnails;

		public bool IsSelected
		{
			get => Get<bool>();
			set
			{
				Set(value);
				if (value)
				{
					// Selecting releases the view model's own control. While selected,
					// StartPlayback only reports Playing instead of creating one.
					StopPlayback();
				}
			}
		}

		protected IPlaybackService PlaybackService { get; }

		public override async Task OnLoadedAsync()
		{
			// The lock is held across the awaited base call, so an unload waits until all handlers
			// are attached.
			using (await this.loadingLock.LockAsync(CancellationToken.None))
			{
				await base.OnLoadedAsync();
				PlaybackService.SpeedRatioChanged += SpeedRatioChanged;
				SystemEvents.PowerModeChanged += PowerModeChanged;
				this.thumbnailDisplayService.VideoInThumbnailsChanged += VideoInThumbnailsChanged;
			}
		}

		public override async Task OnUnloadedAsync()
		{
			using (await this.loadingLock.LockAsync(CancellationToken.None))
			{
				await base.OnUnloadedAsync();
				PlaybackService.SpeedRatioChanged -= SpeedRatioChanged;
				SystemEvents.PowerModeChanged -= PowerModeChanged;
				this.thumbnailDisplayService.VideoInThumbnailsChanged -= VideoInThumbnailsChanged;

				// Unloading also stops the shared playback service, not only this view model's
				// control.
				PlaybackService.Stop();
			}
		}

		protected virtual void PositionUpdated() { }

		protected virtual void PlaybackStarted()
		{
			// Both conditions report "no stream"; either alone is enough.
			if (IsSelected)
			{
				StatusControlViewModel.ReportNoStream();
			}

			if (!NewStreamAllowed)
			{
				StatusControlViewModel.ReportNoStream();
			}
		}

		protected virtual void PlaybackEnded() { }

		protected void StopPlayback()
		{
			// Nothing happens when no control is attached. Otherwise the observer and both event
			// handlers are detached before the control's reuse flag and URL are cleared and the
			// reference is dropped.
			if (PlaybackVideoControlViewModel != null)
			{
				this.videoViewModelObserver.UnregisterHandler(viewModel => viewModel.ActualState);
				this.videoViewModelObserver = null;
				PlaybackVideoControlViewModel.PositionChanged -= HandlePositionChanged;
				PlaybackVideoControlViewModel.PlaybackEnded -= HandlePlaybackEnded;
				PlaybackVideoControlViewModel.ReuseControl = false;
				PlaybackVideoControlViewModel.ConnectionUrl = null;
				PlaybackVideoControlViewModel = null;
			}
		}

		protected virtual void HandleScheduleTriggered(ScheduleTriggeredEventArgs e, RecordingClip recordingClip)
		{
			// Runs on the UI thread because every branch touches the control and properties bound
			// to the view.
			this.dispatcherService.DispatchOnUIThread(() =>
			{
				if (e.Trigger == ScheduleTrigger.NoRecordingAvailable ||
					e.Trigger == ScheduleTrigger.BeforePlayback)
				{
					StatusControlViewModel.ReportNoRecording();
					StopPlayback();
				}
				else if (PlaybackVideoControlViewModel == null)
				{
					// Position is the trigger's start minus the clip's start: a start of 12:00:30
					// in a clip from 12:00:00 gives 00:00:30.
					var playbackPosition = e.PlaybackStart - recordingClip.RecordingStartTime;
					LogInstance.Info("Starting playback from position {0}, for camera: {1}", playbackPosition, Camera);
					StartPlayback(recordingClip, playbackPosition);
				}
				else if (PlaybackVideoControlViewModel.IsPlayingRecording(recordingClip))
				{
					// A continuation for the clip already playing leaves the control untouched.
					if (!e.IsContinuation)
					{
						if (NewStreamAllowed)
						{
							var newPosition = e.PlaybackStart - recordingClip.RecordingStartTime;
							LogInstance.Info("Changing position to {0}, for camera: {1}", newPosition, Camera);
							PlaybackVideoControlViewModel.ChangePosition(newPosition);
							PlaybackStarted();
						}
						else
						{
							// The control is playing the right clip, but new streams are not
							// allowed here, so it is released.
							StatusControlViewModel.ReportNoStream();
							StopPlayback();
						}
					}
				}
				else if (NewStreamAllowed)
				{
					var newPosition = e.PlaybackStart - recordingClip.RecordingStartTime;
					LogInstance.Info("Changing position to {0} in new recording, for camera: {1}", newPosition, Camera);
					// A different clip is playing, so ChangeRecording either swaps the clip in
					// place or restarts playback.
					ChangeRecording(recordingClip, newPosition);
				}
				else
				{
					StatusControlViewModel.ReportNoStream();
					StopPlayback();
				}

				// Runs after every branch so that bindings reflect the control's new state.
				NotifyAllPropertiesChanged();
			});
		}

		protected void ChangeRecording(
			RecordingClip recordingClip,
			TimeSpan position)
		{
			// Requires a non-null video control, which is dereferenced here and below. Callers
			// reach this method only while one exists.
			Log.Debug(
				"Changing recording for camera: {0}, Previous Camera: {1}",
				Camera,
				PlaybackVideoControlViewModel.Camera,
				Camera == PlaybackVideoControlViewModel.Camera);
			// For the same camera the existing control swaps clips in place. For a different
			// camera it is replaced through StartPlayback.
			if (Camera == PlaybackVideoControlViewModel.Camera)
			{
				PlaybackVideoControlViewModel.ChangeRecordingClip(recordingClip, position);
				PlaybackStarted();
			}
			else
			{
				StartPlayback(recordingClip, position);
			}
		}

		private void StartPlayback(
			RecordingClip clip, TimeSpan position)
		{
			// When streams are not allowed, no control is created and any existing one is
			// released.
			if (!NewStreamAllowed)
			{
				StatusControlViewModel.ReportNoStream();
				StopPlayback();
				return;
			}

			// A selected view model never builds its own control; it only reports Playing.
			if (IsSelected)
			{
				StatusControlViewModel.ReportVideoControlStatus(ActualState.Playing);
				return;
			}

			// Any previous control is released first, so at most one is ever wired.
			StopPlayback();

			var parameters = new PlaybackVideoParameters(
				StatusControlViewModel,
				Camera,
				clip,
				this.isThumbnail);
			PlaybackVideoControlViewModel = this.playbackVideoViewModelProvider(parameters);
			// Position, speed, volume and quality are applied to the new control before its events
			// are hooked up.
			PlaybackVideoControlViewModel.ChangePosition(position);
			PlaybackVideoControlViewModel.ReuseControl = true;
			PlaybackVideoControlViewModel.SpeedRatio = PlaybackService.SpeedRatio;
			PlaybackVideoControlViewModel.Volume = Volume;
			PlaybackVideoControlViewModel.QualityMode = QualityMode;
			PlaybackVideoControlViewModel.PlaybackEnded += HandlePlaybackEnded;
			PlaybackVideoControlViewModel.PositionChanged += HandlePositionChanged;
			// The observer forwards ActualState changes to the status view model and HasAudio
			// changes to this view model's own property.
			this.videoViewModelObserver = new PropertyObserver<IPlaybackVideoControlViewModel>(PlaybackVideoControlViewModel);
			this.videoViewModelObserver.RegisterHandler(viewModel => viewModel.ActualState, ActualStateChanged);
			this.videoViewModelObserver.RegisterHandler(viewModel => viewModel.HasAudio, _ => OnPropertiesChanged(() => HasAudio));
			PlaybackStarted();
		}

		private void HandlePlaybackEnded(object sender, EventArgs e) => PlaybackEnded();

		private void HandlePositionChanged(object sender, EventArgs e) => PositionUpdated();

		private void SpeedRatioChanged(object sender, EventArgs e)
		{
			// With no control, speed changes are ignored; the next StartPlayback reads the current
			// ratio.
			if (PlaybackVideoControlViewModel != null)
			{
				PlaybackVideoControlViewModel.SpeedRatio = PlaybackService.SpeedRatio;
				StatusControlViewModel.ReportSpeedRatio(PlaybackService.SpeedRatio);
			}
		}

		private void ActualStateChanged(IPlaybackVideoControlViewModel videoViewModel)
		{
			StatusControlViewModel.ReportVideoControlStatus(videoViewModel.ActualState);
		}

		private void PowerModeChanged(object sender, PowerModeChangedEventArgs eventArgs)
		{
			// Only a suspend stops playback; other power-mode changes are ignored.
			if (eventArgs.Mode == PowerModes.Suspend)
			{
				PlaybackService.Stop();
			}
		}

		private void VideoInThumbnailsChanged(object sender, VideoInThumbnailsEventArgs e)
		{
			// Any change to the thumbnail video setting stops the status progress indicator.
			StatusControlViewModel.StopProgress();
		}
	}
}
