/*
 * Chooses the status object and the waiting and showing-video flags for one video view, based on
 * reported camera and video control events. Each report method sets Status and IsWaiting first and
 * then derives IsShowingVideo from both. Between StartListening and StopListening the class
 * follows the streaming session service, recording under a lock whether the current connection
 * point connected and which session error it last had. A later ConnectionError report reads that
 * state to pick an internal connection error, no contact, invalid credentials or a streaming
 * error. A first unknown error is let pass by keeping the previous status.
 */
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CameraCompanion.Media.StreamingSessions;
using CameraCompanion.Media.Video;
using CameraCompanion.Properties;

namespace CameraCompanion.Media.Status.Private
{
    internal class CameraStatusControlViewModel : StatusControlViewModelBase, ICameraStatusControlViewModel
    {
        private readonly IStreamingSessionService streamingSessionService;
        /// <summary>
        /// Guards the connection point and the session state below, which the streaming event
        /// handlers write and GetConnectionErrorStatus reads.
        /// </summary>
        private readonly ILog log = Log.Create();
        private readonly object syncRoot = new object();
        private bool isConnectedToStreamingSession;
        /// <summary>
        /// True until an unknown connection error has been tolerated once; the Paused, None,
        /// Stopped and Playing states set it back to true.
        /// </summary>
        private bool firstConnectionErrorReport = true;
        private StreamingSessionError streamingSessionError;
        private LiveConnectionPoint currentConnectionPoint;

        public CameraStatusControlViewModel(IStreamingSessionService streamingSessionService)
        {
            Parameter.RequiresNotNull(streamingSessionService, nameof(streamingSessionService));
            this.streamingSessionService = streamingSessionService;
        }

        public bool IsShowingVideo
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public void StartListening(LiveConnectionPoint connectionPoint)
        {
            // Detaching first stops a second StartListening call from subscribing the handlers
            // twice; unlike StopListening, this keeps the session state from the previous point.
            if (currentConnectionPoint != null)
            {
                streamingSessionService.ClientConnected -= HandleStreamingClientConnected;
                streamingSessionService.SessionErrorOccurred -= HandleStreamingErrorOccurred;
            }
            lock (syncRoot)
            {
                currentConnectionPoint = connectionPoint;
            }
            streamingSessionService.ClientConnected += HandleStreamingClientConnected;
            streamingSessionService.SessionErrorOccurred += HandleStreamingErrorOccurred;
        }

        public void StopListening()
        {
            streamingSessionService.ClientConnected -= HandleStreamingClientConnected;
            streamingSessionService.SessionErrorOccurred -= HandleStreamingErrorOccurred;
            // Clearing the state means a later session starts as not connected and with no error.
            lock (syncRoot)
            {
                currentConnectionPoint = null;
                isConnectedToStreamingSession = false;
                streamingSessionError = StreamingSessionError.NoError;
            }
        }

        public void ReportConnecting()
        {
            Status = new EmptyStatus();
            IsWaiting = true;
            // Computed last because it reads the Status and IsWaiting values set just above.
            IsShowingVideo = GetIsShowingVideo();
        }

        public void ReportCameraRemoved()
        {
            log.Info("Camera has been removed");
            // Camera removal shows a text status, which also makes IsShowingVideo false.
            Status = new TextStatus(Resources.VideoStatus_CameraRemoved);
            IsWaiting = false;
            IsShowingVideo = GetIsShowingVideo();
        }

        public void ReportNoContact()
        {
            log.Info("Camera has no contact");
            Status = new NoContactStatus();
            IsWaiting = false;
            IsShowingVideo = GetIsShowingVideo();
        }

        public void ReportInvalidCredentials()
        {
            log.Info("Camera has invalid credentials");
            Status = new InvalidCredentialsStatus();
            IsWaiting = false;
            IsShowingVideo = GetIsShowingVideo();
        }

        public void ReportVideoControlStatus(ActualState videoControlState)
        {
            // Cleared first so that only the connecting-style states, or a tolerated connection
            // error, leave the view waiting.
            IsWaiting = false;
            log.Info("Video control status: {0}", videoControlState);
            switch (videoControlState)
            {
                case ActualState.Connecting:
                case ActualState.NotReady:
                case ActualState.MediaEnded:
                    Status = new EmptyStatus();
                    IsWaiting = true;
                    break;
                case ActualState.Paused:
                    Status = new PausedStatus();
                    firstConnectionErrorReport = true;
                    break;
                case ActualState.None:
                case ActualState.Stopped:
                case ActualState.Playing:
                    Status = new EmptyStatus();
                    firstConnectionErrorReport = true;
                    break;
                case ActualState.NoContact:
                    Status = new NoContactStatus();
                    break;
                case ActualState.ConnectionError:
                    // May set IsWaiting back to true and return the unchanged Status; see
                    // HandleUnknownConnectionErrorStatus.
                    Status = GetConnectionErrorStatus();
                    break;
                case ActualState.DecoderError:
                    Status = new TextStatus(Resources.VideoStatus_DecoderError);
                    break;
                case ActualState.RenderingError:
                    Status = new TextStatus(Resources.VideoStatus_RenderingError);
                    break;
                case ActualState.MediaComponentError:
                    Status = new TextStatus(Resources.VideoStatus_MediaComponentsError);
                    break;
                case ActualState.NoAudioHardware:
                    Status = new EmptyStatus();
                    break;
                default:
                    Asserter.Fail("Unknown status: " + videoControlState);
                    break;
            }
            IsShowingVideo = GetIsShowingVideo();
        }

        public void ReportNoStreamingAllowed()
        {
            IsWaiting = false;
            // IsShowingVideo is not recomputed here and keeps its previous value.
            Status = new NoStreamingAllowedStatus();
        }

        /// <summary>
        /// Reads the recorded session state under syncRoot so that a handler cannot change it
        /// partway through the choice.
        /// </summary>
        private CameraStatusBase GetConnectionErrorStatus()
        {
            lock (syncRoot)
            {
                // Without a connection event for the current connection point, any connection
                // error counts as internal, whatever session error was recorded.
                if (isConnectedToStreamingSession)
                {
                    switch (streamingSessionError)
                    {
                        case StreamingSessionError.NoError: // no error indicated (yet?) should not give an internal connection error, 
                        case StreamingSessionError.Unknown: // could be server error (could not create connection); could still resolve itself, so do not report as error the first time
                            return HandleUnknownConnectionErrorStatus();
                        case StreamingSessionError.NoContact:
                            log.Info("Setting status to no contact");
                            return new NoContactStatus();
                        case StreamingSessionError.UnauthorizedAccess:
                            log.Info("Setting status to invalid credentials");
                            return new InvalidCredentialsStatus();
                        default:
                            throw Asserter.FailException("Unexpected error: " + streamingSessionError);
                    }
                }
                
                log.Info("Setting status to internal connection error");
                return new TextStatus(Resources.VideoStatus_InternalConnectionError);
            }
        }

        private CameraStatusBase HandleUnknownConnectionErrorStatus()
        {
            // Example: two ConnectionError reports in a row with an Unknown session error first
            // keep the old status with IsWaiting true, so no video is shown, and then replace it
            // with the streaming error text. A Paused, None, Stopped or Playing report in between
            // starts the count again.
            if (firstConnectionErrorReport)
            {
                firstConnectionErrorReport = false;
                
                IsWaiting = true;
                return Status; // Keep previous status and assume it is a temporary issue as it is the first time no connection could be established
            }

            log.Info("Setting status to streaming error");
            return new TextStatus(Resources.VideoStatus_StreamingError);
        }

        private void HandleStreamingClientConnected(object sender, StreamingClientConnectedEventArgs e)
        {
            lock (syncRoot)
            {
                // Events for other connection points, including earlier ones, are ignored.
                if (ReferenceEquals(e.ConnectionPoint, currentConnectionPoint))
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
                if (ReferenceEquals(e.ConnectionPoint, currentConnectionPoint))
                {
                    log.Debug("Streaming error occurred: {0}", e.Error);
                    // Only the latest error for the current point is kept, and the next
                    // ConnectionError report reads it.
                    streamingSessionError = e.Error;
                }
            }
        }

        private bool GetIsShowingVideo()
        {
            // Video counts as shown only while not waiting and only for a non-null status that is
            // none of the listed error or unavailable types; for example, EmptyStatus or
            // PausedStatus with IsWaiting false.
            return Status != null
                   && !(Status is NoRecordingAvailableStatus)
                   && !(Status is RecordingAvailableNoStreamingAllowedStatus)
                   && !(Status is TextStatus)
                   && !(Status is InvalidCredentialsStatus)
                   && !(Status is NoContactStatus)
                   && !IsWaiting;
        }
    }
}
