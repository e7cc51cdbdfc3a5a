using TelvonexVideoElementLib;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using CameraCompanion.Cameras;
using CameraCompanion.Devices.Name;
using CameraCompanion.Media.Status;
using CameraCompanion.Media.Video;
using CameraCompanion.Recordings.Playback;
using CameraCompanion.Recordings.Playback.Scheduling;
using CameraCompanion.Recordings.Private;
using CameraCompanion.Recordings.Scrubbing;
using System;
using System.Reactive.Linq;
using System.Windows.Input;

namespace CameraCompanion.Recordings.Thumbnails.Private
{
	/// <summary>
	/// One thumbnail per camera; it follows the shared clock and corrects its own video when it
	/// drifts too far.
	/// </summary>
	internal class ItemPlaybackControlViewModel : PlaybackControlViewModel, IItemPlaybackControlViewModel
	{
		private const int LagLimitSeconds = 4;

		private readonly IClockService clockService;
		private readonly IPlaybackService playbackService;
		private readonly PropertyObserver<IPlaybackStatusControlViewModel> statusObserver;
		private readonly IDisposable nameChangeSubscription;

		public ItemPlaybackControlViewModel(Camera camera,
			IPlaybackService playbackService,
			IDispatcherService dispatcherService,
			IPlaybackStatusControlViewModel statusControlViewModel,
			Func<PlaybackVideoParameters, IPlaybackVideoControlViewModel> playbackVideoViewModelProvider,
			IThumbnailDisplayService thumbnailDisplayService,
			IClockService clockService,
			IScrubbingControlViewModel scrubbingControlViewModel,
			INameService nameService)
			: base(playbackService, dispatcherService, statusControlViewModel, playbackVideoViewModelProvider, thumbnailDisplayService, scrubbingControlViewModel, isThumbnail: true)
		{
			Parameter.RequiresNotNull(camera, nameof(camera));
			Parameter.RequiresNotNull(clockService, nameof(clockService));

			Camera = camera;

			nameChangeSubscription = nameService.CameraNameObservable
				.Where(d => d.CameraId == camera.Id)
				.Subscribe(n => CameraName = n.Name);

			this.clockService = clockService;
			this.playbackService = playbackService;

			// Preset these settings to low-resolution.
			LogInstance.Info(string.Empty);
			// Thumbnails are muted and use low quality to keep many simultaneous streams cheap.
			Volume = 0;
			QualityMode = H264QualityMode.Low;

			statusObserver = new PropertyObserver<IPlaybackStatusControlViewModel>(StatusControlViewModel);
			// Any status change refreshes every bound property, since IsShowingVideo and others
			// derive from the status.
			statusObserver.RegisterHandler(scv => scv.Status, sender => NotifyAllPropertiesChanged());

			PlayPauseCommand = new RelayCommand(PlayPause);
		}

		public override Camera Camera { get; }

		public string CameraName
		{
			get => Get<string>();
			private set => Set(value);
		}

		public bool IsShowingVideo => StatusControlViewModel.IsShowingVideo;

		public ICommand PlayPauseCommand { get; }

		public CameraId CameraId => Camera.Id;

		public override void OnLoaded()
		{
			base.OnLoaded();
			// Subscribed only while loaded, so an unloaded thumbnail neither follows the clock nor
			// reacts to searches.
			clockService.Tick += ClockTick;
			PlaybackService.SearchStatusUpdated += SearchStatusUpdated;
			PlaybackService.ScheduleTriggered += OnScheduleTriggered;
		}

		public override void OnUnloaded()
		{
			base.OnUnloaded();
			clockService.Tick -= ClockTick;
			PlaybackService.SearchStatusUpdated -= SearchStatusUpdated;
			PlaybackService.ScheduleTriggered -= OnScheduleTriggered;
		}

		/// <summary>
		/// Only the name subscription is released here; event handlers are removed in OnUnloaded.
		/// </summary>
		public void Dispose()
		{
			nameChangeSubscription.Dispose();
		}

		private void PlayPause()
		{
			// Play and pause act only when this thumbnail's camera is the selected one; otherwise
			// the command does nothing.
			if (playbackService.SelectedCamera == Camera)
			{
				if (playbackService.CurrentState != PlaybackState.Playing)
				{
					playbackService.Play();
				}
				else
				{
					playbackService.Pause();
				}
			}
		}

		private void ClockTick(object sender, TickEventArgs e)
		{
			// Avoid jumping ahead if there is a scheduled jump scrub operation
			// underway, so we don't just jump back when the scrubbing request completes
			// and the actual position is updated. This may be a delayed request so
			// these checks are stronger than checking the playback service's
			// CurrentState. It needs to check the actual states of the players.
			if (PlaybackVideoControlViewModel != null &&
				e.IsContinuation &&
				PlaybackVideoControlViewModel.ActualState == ActualState.Playing)
			{
				// Some clients can deliver frames ahead of what we have rendered
				var lag = PlaybackVideoControlViewModel.AbsolutePosition - e.Position;

				// A positive lag means the video is ahead of the clock; moving back by lag aligns
				// it, e.g. video at 10:00:12 and clock at 10:00:05 with lag 7 s moves the video
				// back 7 s.
				if (!IsLagWithinThresholds(lag))
				{
					LogInstance.Debug("Lag: {0} is not accepted.", lag);
					PlaybackVideoControlViewModel.ChangePosition(PlaybackVideoControlViewModel.Position - lag);
				}
			}
		}

		/// <summary>
		/// Check to see if the lag is within the threshold where we should ignore the
		/// difference because of transient network or rendering lag.
		/// </summary>
		/// <remarks>
		/// Only allow the lag to kick in if the last frame was received much longer ago
		/// than the threshold. This gives the pipeline time to catch up instead of
		/// arbitrarily moving it. Rendering the same frame for a long time is just as bad
		/// of a user experience as playback starts getting ahead further and further.
		/// </remarks>
		private bool IsLagWithinThresholds(TimeSpan lag)
		{
			// Scale the lag limit based on the speed ratio to avoid rapid backwards
			// movements at quick speeds.
			var lagLimit = TimeSpan.FromSeconds(LagLimitSeconds * PlaybackService.SpeedRatio);
			// The window is symmetric: at speed 2 the limit is 8 s, so lags between -8 s and +8 s
			// are accepted.
			if (lag > lagLimit || lag < -lagLimit)
			{
				// Lag outside the limit is rejected only while frames keep arriving; if no frame
				// came within the limit, or the time is unknown, the pipeline is given time to
				// catch up.
				if (PlaybackVideoControlViewModel.TimeSinceLastFrame is TimeSpan timeSinceLastFrame &&
					timeSinceLastFrame < lagLimit)
				{
					return false;
				}
			}

			return true;
		}

		private void SearchStatusUpdated(object sender, SearchStatusEventArgs e)
		{
			if (Camera.Id == e.CameraId)
			{
				switch (e.SearchStatus)
				{
					case SearchStatus.Searching:
						StatusControlViewModel.ReportSearching();
						break;
					case SearchStatus.Completed:
						StatusControlViewModel.ReportSearchResult(e.SchedulerResult);
						break;
					default:
						// Any search status other than started, searching or completed is treated
						// as a programming error.
						Asserter.Fail("Unknown search status: {0}", e.SearchStatus);
						break;
				}
			}
		}

		private void OnScheduleTriggered(object sender, ScheduleTriggeredEventArgs e)
		{
			// Schedule triggers for other cameras are shared on the same event and must be ignored
			// here.
			if (e.CameraId != Camera.Id)
			{
				return;
			}

			HandleScheduleTriggered(e, e.LowQualityClip);
		}
	}
}
