/*
 * Turns search results, video control states and streaming session events into one Status object
 * and an IsWaiting flag for a playback status display. StartListening stores a connection point
 * and subscribes to the streaming session service. The two handlers record a connection or an
 * error only when the event's connection point matches the stored one. StopListening unsubscribes
 * and resets that state. isPlaybackActive and previousSearchResult carry context between reports,
 * so later Stopped or MediaEnded states can decide whether to replace the current status.
 */
namespace CameraCompanion.Media.Status.Private
{
	using global::Common.Mediating;

	using Telvonex.Core.Contracts;
	using Telvonex.Core.Logging;
	using Telvonex.UI.Mvvm;

	using CameraCompanion.Media.StreamingSessions;
	using CameraCompanion.Media.Video;
	using CameraCompanion.Recordings.Playback;
	using Properties;

	internal class PlaybackStatusControlViewModel : StatusControlViewModelBase, IPlaybackStatusControlViewModel
	{
		/// <summary>
		/// Taken by the event handlers, StopListening and GetConnectionErrorStatus around the
		/// connection point and the streaming connection flag.
		/// </summary>
		private readonly object syncRoot = new object();

		private readonly IStreamingSessionService streamingSessionService;
		private readonly IMediator mediator;

		private readonly ILog log = Log.Create();

		/// <summary>
		/// Set only by a ClientConnected event for the current connection point. It decides whether
		/// a connection error is shown as a streaming session error or as an internal connection
		/// error.
		/// </summary>
		private bool isConnectedToStreamingSession;
		private StreamingSessionError streamingSessionError;
		private PlaybackConnectionPoint currentConnectionPoint;

		/// <summary>
		/// Becomes true on Connecting, NotReady, Paused or Playing. A later Stopped shows
		/// StoppedStatus only while this is true.
		/// </summary>
		private bool isPlaybackActive;
		/// <summary>
		/// Null until the first ReportSearchResult. MediaEnded replaces the status only when this
		/// is null or RecordingsFound.
		/// </summary>
		private SchedulerResult? previousSearchResult;

		public PlaybackStatusControlViewModel(IStreamingSessionService streamingSessionService, IMediator mediator)
		{
			this.streamingSessionService = streamingSessionService;
			this.mediator = mediator;

			// Starting with NoRecordingAvailableStatus makes IsShowingVideo false before any
			// report arrives.
			this.Status = new NoRecordingAvailableStatus();
		}

		public bool IsShowingVideo
		{
			get
			{
				// These statuses carry no video. Any other status, such as Playing, Paused,
				// Stopped or a playback speed, counts as showing video.
				if (Status == null || Status is NoRecordingAvailableStatus || Status is RecordingAvailableNoStreamingAllowedStatus ||
				    Status is TextStatus || Status is InvalidCredentialsStatus || Status is NoContactStatus || Status is EmptyStatus)
				{
					return false;
				}

				return true;
			}
		}

		/// <summary>
		/// True after an error event for the current connection point, until Paused, Playing, None
		/// or StopListening resets it.
		/// </summary>
		public bool HasStreamingSessionError => streamingSessionError != StreamingSessionError.NoError;

		public void StartListening(PlaybackConnectionPoint connectionPoint)
		{
			log.Debug("Start listening");

			lock (syncRoot)
			{
				this.currentConnectionPoint = connectionPoint;
			}

			streamingSessionService.ClientConnected += HandleStreamingClientConnected;
			streamingSessionService.SessionErrorOccurred += HandleStreamingErrorOccurred;
		}

		public void StopListening()
		{
			log.Debug("Stop listening");

			streamingSessionService.ClientConnected -= HandleStreamingClientConnected;
			streamingSessionService.SessionErrorOccurred -= HandleStreamingErrorOccurred;

			// Cleared so that a later StartListening does not see a connection or error from the
			// previous connection point.
			lock (syncRoot)
			{
				currentConnectionPoint = null;
				isConnectedToStreamingSession = false;
				streamingSessionError = StreamingSessionError.NoError;
			}
		}

		public void StopProgress()
		{
			IsWaiting = false;
		}

		public void ReportSearching()
		{
			log.Debug("Searching");

			IsWaiting = true;

			Status = new EmptyStatus();
			// A new search ends the earlier playback, so a following Stopped keeps the empty
			// status.
			isPlaybackActive = false;
		}

		public void ReportNoRecording()
		{
			// A text error or a credentials error is kept, so a more specific message is not
			// replaced by "no recording".
			if (Status is TextStatus)
				return;

			if (!(Status is InvalidCredentialsStatus))
			{
				log.Debug("No recording available");

				Status = new NoRecordingAvailableStatus();

				isPlaybackActive = false;
				IsWaiting = false;
			}
		}

		public void ReportSearchResult(SchedulerResult schedulerResult)
		{
			IsWaiting = false;
			// Stored before the Canceled check, so a canceled search also stops MediaEnded from
			// replacing the status.
			previousSearchResult = schedulerResult;

			// A canceled search is treated as a new search, so IsWaiting goes back to true after
			// being cleared above.
			if (schedulerResult == SchedulerResult.Canceled)
			{
				ReportSearching();
				return;
			}

			// RecordingsFound leaves the status unchanged, because the video control reports that
			// follow set it.
			if (schedulerResult != SchedulerResult.RecordingsFound)
			{
				Status = GetStatusFromSchedulerResult(schedulerResult);
			}
		}

		public void ReportVideoControlStatus(ActualState videoControlState)
		{
			log.Info("Video control status: {0}", videoControlState);
			// The notification goes out for every state before the status changes, including an
			// unknown state that then throws.
			mediator.NotifyNewData(new PlaybackStatusNotification(videoControlState));

			switch (videoControlState)
			{
				case ActualState.Connecting:
				case ActualState.NotReady:
					Status = new EmptyStatus();
					IsWaiting = true;
					isPlaybackActive = true;
					break;

				case ActualState.NoContact:
					IsWaiting = false;
					Status = new NoContactStatus();
					break;

				// None clears the recorded streaming error but leaves IsWaiting and
				// isPlaybackActive as they were.
				case ActualState.None:
					Status = new EmptyStatus();
					streamingSessionError = StreamingSessionError.NoError;
					break;

				case ActualState.Stopped:
					IsWaiting = false;

					// A Stopped state with no earlier playback keeps the current status, for
					// example NoRecordingAvailableStatus.
					if (isPlaybackActive)
					{
						Status = new StoppedStatus();
					}
					break;

				case ActualState.Paused:
					IsWaiting = false;
					Status = new PausedStatus();
					isPlaybackActive = true;
					streamingSessionError = StreamingSessionError.NoError;
					break;

				case ActualState.Playing:
					IsWaiting = false;
					Status = new PlayingStatus();
					isPlaybackActive = true;
					streamingSessionError = StreamingSessionError.NoError;
					break;

				case ActualState.ConnectionError:
					IsWaiting = false;
					Status = GetConnectionErrorStatus();
					isPlaybackActive = false;
					break;

				case ActualState.DecoderError:
					IsWaiting = false;
					Status = new TextStatus(Resources.VideoStatus_DecoderError);
					isPlaybackActive = false;
					break;

				case ActualState.RenderingError:
					IsWaiting = false;
					Status = new TextStatus(Resources.VideoStatus_RenderingError);
					isPlaybackActive = false;
					break;

				case ActualState.MediaComponentError:
					IsWaiting = false;
					Status = new TextStatus(Resources.VideoStatus_MediaComponentsError);
					isPlaybackActive = false;
					break;

				case ActualState.NoAudioHardware:
					IsWaiting = false;
					Status = new EmptyStatus();
					isPlaybackActive = false;
					break;

				case ActualState.MediaEnded:
					IsWaiting = false;

					// Example: after a NoRecordingsFound search the status already reads "no
					// recording" and is kept. After RecordingsFound, with a NoContact error
					// recorded while connected, NoContactStatus is shown.
					if (previousSearchResult == null || previousSearchResult == SchedulerResult.RecordingsFound)
					{
						Status = HasStreamingSessionError ? GetConnectionErrorStatus() : new NoRecordingAvailableStatus();
					}

					isPlaybackActive = false;
					break;

				default:
					IsWaiting = false;
					// IsWaiting is cleared before throwing, so the waiting indicator does not stay
					// on.
					throw Asserter.FailException("Unknown status: " + videoControlState);
			}
		}

		public void ReportNoStream()
		{
			log.Info("Setting status to no stream allowed");

			Status = new RecordingAvailableNoStreamingAllowedStatus();

			isPlaybackActive = false;
		}

		public void ClearStatus()
		{
			Status = new EmptyStatus();
		}

		public void ReportSpeedRatio(double speedRatio)
		{
			Status = new PlaybackSpeedStatus(speedRatio);
		}

		/// <summary>
		/// A recorded streaming connection means the failure came from the session, so its specific
		/// error is shown. Otherwise the internal connection error text is used.
		/// </summary>
		private CameraStatusBase GetConnectionErrorStatus()
		{
			lock (syncRoot)
			{
				if (isConnectedToStreamingSession)
					return GetStreamingSessionError();

				log.Info("Setting status to internal connection error");

				return new TextStatus(Resources.VideoStatus_InternalConnectionError);
			}
		}

		/// <summary>
		/// Runs with syncRoot held by GetConnectionErrorStatus. NoError and Unknown both map to the
		/// generic streaming error text.
		/// </summary>
		private CameraStatusBase GetStreamingSessionError()
		{
			switch (streamingSessionError)
			{
				case StreamingSessionError.NoContact:
					log.Info("Setting status to no contact");
					return new NoContactStatus();

				case StreamingSessionError.UnauthorizedAccess:
					log.Info("Setting status to invalid credentials");
					return new InvalidCredentialsStatus();

				case StreamingSessionError.NoError:
				case StreamingSessionError.Unknown:
					log.Info("Setting status to streaming error");
					return new TextStatus(Resources.VideoStatus_StreamingError);

				default:
					throw Asserter.FailException("Unexpected error: " + streamingSessionError);
			}
		}

		/// <summary>
		/// RecordingsFound and Canceled are handled by ReportSearchResult before this is called.
		/// Any other unlisted value throws.
		/// </summary>
		private static CameraStatusBase GetStatusFromSchedulerResult(SchedulerResult schedulerResult)
		{
			switch (schedulerResult)
			{
				case SchedulerResult.NoRecordingsFound:
					return new NoRecordingAvailableStatus();

				case SchedulerResult.NoContact:
					return new NoContactStatus();

				case SchedulerResult.InvalidCredentials:
					return new InvalidCredentialsStatus();

				case SchedulerResult.VapixError:
					return new TextStatus(Resources.SearchStatus_Failed);

				case SchedulerResult.Incapable:
					return new TextStatus(Resources.SearchStatus_Incapable);

				default:
					throw Asserter.FailException("Unhandled result type: {0}", schedulerResult);
			}
		}

		private void HandleStreamingClientConnected(object sender, StreamingClientConnectedEventArgs e)
		{
			lock (syncRoot)
			{
				// Events for other connection points are ignored. After StopListening the stored
				// point is null.
				if (e.ConnectionPoint == currentConnectionPoint)
				{
					log.Debug("Internal streaming connection established.");

					isConnectedToStreamingSession = true;
				}
			}
		}

		private void HandleStreamingErrorOccurred(object sender, StreamingSessionErrorEventArgs e)
		{
			lock (syncRoot)
			{
				if (e.ConnectionPoint == currentConnectionPoint)
				{
					log.Info("Streaming error occurred: {0}", e.Error);

					streamingSessionError = e.Error;
				}
			}
		}
	}
}
