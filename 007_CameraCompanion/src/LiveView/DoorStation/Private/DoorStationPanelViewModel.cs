/*
 * Drives the door station panel through the NoCall, IncomingCall and OngoingCall states, merging
 * call-state notifications for this camera's serial number with the user's answer, end and
 * open-door commands. Every state change, whichever side starts it, goes through ChangeCallState,
 * which then sets the ring sound, call timer, audio output and audio transmission to match and
 * refreshes all bound properties. Two flags decide whether an OngoingCall notification is accepted
 * and whether notifications are applied at all. The notification subscription exists only between
 * OnLoaded and OnUnloaded.
 */
namespace CameraCompanion.LiveView.DoorStation.Private
{
    using System;
    using System.Reactive.Linq;
    using System.Threading.Tasks;
    using System.Windows;

    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Logging.Private;
    using Telvonex.Core.Threading;
    using Telvonex.UI.Mvvm;

    using Cameras;
    using global::Common.Telemetry;
    using LiveView.Private.AudioTransmission;
    using Metadata.CallStateNotification;
    using Media.Video;

    using global::Common;

    /// <summary>
    /// ViewModel definition for door station control.
    /// CallState transitions:
    /// ```
    /// NoCall -> IncomingCall -> OngoingCall -> NoCall
    ///        -> IncomingCall -> NoCall
    /// ```
    /// </summary>
    internal class DoorStationPanelViewModel : ViewModelBase, IDoorStationPanelViewModel
    {
        private readonly Action closeDoorStationWindowAction;
        private readonly ISoundService soundService;
        private readonly IMicrophoneChecker microphoneChecker;
        private readonly ICallStateChangedNotifier callStateChangedNotifier;
        private readonly IDoorStationCallNotifier doorStationCallNotifier;
        private readonly IAudioTransmissionProvider audioTransmissionProvider;
        private readonly ICallTimer callTimer;
        private readonly IAudioController audioController;
        private readonly CameraId cameraId;
        private readonly SerialNumber serialNumber;
        /// <summary>
        /// Set when the answer command runs; without it an OngoingCall state is read as another
        /// client having answered and is turned into NoCall. Cleared only when a call ends from
        /// OngoingCall.
        /// </summary>
        private bool thisClientHasAnswered;
        /// <summary>
        /// While true, HandleCallStateChanged drops every notification, so the local OngoingCall
        /// state set in AnswerCallAsync is kept until the user ends the call.
        /// </summary>
        private bool hasAnsweredWithoutMicrophone;

        private IDisposable callStateChangedSubscription;

        /// <summary>
        /// Created on the first answer and reused for later calls; the AsyncLock guards its
        /// creation so two overlapping answers build only one.
        /// </summary>
        private IAudioTransmission audioTransmission;
        private readonly AsyncLock audioTransmissionSync = new AsyncLock();
        
        public DoorStationPanelViewModel(
            DoorStationPanelParameters parameters,
            ISoundService soundService,
            IMicrophoneChecker microphoneChecker,
            ICallStateChangedNotifier callStateChangedNotifier,
            ICameraService cameraService,
            IDoorStationCallNotifier doorStationCallNotifier,
            Func<Action<int>, IDoorStationVolumeIndicatorViewModel> volumeIndicatorViewModelProvider,
            IDoorStationCommandsFactory doorStationCommandsFactory,
            IAudioTransmissionProvider audioTransmissionProvider,
            Func<Action, ICallTimer> callTimerProvider)
        {
            cameraId = parameters.CameraId;
            audioController = parameters.AudioController;
            closeDoorStationWindowAction = parameters.CloseDoorStationWindowAction;

            DoorStationVolumeIndicatorViewModel = volumeIndicatorViewModelProvider.Invoke(audioController.SetVolume);
            VideoControlViewModel = parameters.VideoControlViewModel;
            this.soundService = soundService;
            this.microphoneChecker = microphoneChecker;
            this.callStateChangedNotifier = callStateChangedNotifier;
            this.doorStationCallNotifier = doorStationCallNotifier;
            this.audioTransmissionProvider = audioTransmissionProvider;
            
            // If the camera is unknown, the serial number, call timer and all three commands stay
            // unset, which is why the timer and EndCallCommand are reached through
            // null-conditional calls.
            if (cameraService.TryGetCamera(cameraId, out var camera))
            {
                serialNumber = camera.SerialNumber;

                // The callback reads the callTimer field when it fires, after this assignment, and
                // copies the timer's text into the bound TimerText.
                callTimer = callTimerProvider.Invoke(() => { TimerText = callTimer.Text; });

                AnswerCallCommand = new AsyncCommand(AnswerCallAsync);
                EndCallCommand = new RelayCommand(EndCallAndCloseWindow);
                OpenDoorCommand = GetOpenDoorCommand(doorStationCommandsFactory);
            }
        }
        
        public IVideoControlViewModel VideoControlViewModel { get; }

        public IAsyncCommand AnswerCallCommand { get; }

        public System.Windows.Input.ICommand EndCallCommand { get; }

        public System.Windows.Input.ICommand OpenDoorCommand { get; }

        public IDoorStationVolumeIndicatorViewModel DoorStationVolumeIndicatorViewModel { get; }

        /// <summary>
        /// CallState has a plain setter, so this computed value reaches the view only through
        /// NotifyAllPropertiesChanged in ChangeCallState.
        /// </summary>
        public Visibility VolumeControlVisibility =>
            audioController.IsAudioAvailable && CallState == CallState.OngoingCall
                ? Visibility.Visible
                : Visibility.Collapsed;

        public CallState CallState { get; set; } = CallState.NoCall;

        public string TimerText { get => Get<string>(); private set => Set(value); }

        public override void OnLoaded()
        {
            base.OnLoaded();

            callStateChangedSubscription = callStateChangedNotifier
                .CallStateChanged
                .Where(notification => notification.SerialNumber == serialNumber)
                .Subscribe(HandleCallStateChanged);
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();

            // Ends the call, which stops sound, timer, audio and transmission and reports the end,
            // and closes the window before the subscription is disposed.
            EndCallCommand?.Execute(null);
            callStateChangedSubscription?.Dispose();
        }

        public void EndCall()
        {
            ChangeCallState(CallState.NoCall);
        }

        /// <summary>
        /// Ends the call and closes the window over and above the default behaviour.
        /// </summary>
        private void EndCallAndCloseWindow()
        {
            EndCall();
            closeDoorStationWindowAction.Invoke();
        }

        /// <summary>
        /// With a microphone present, the switch to OngoingCall is left to the notification that
        /// follows the answer, and it is accepted there because thisClientHasAnswered is already
        /// set. Without a microphone the state is changed here and later notifications are ignored.
        /// Transmission starts last on both paths.
        /// </summary>
        private async Task AnswerCallAsync()
        {
            using (await audioTransmissionSync.LockAsync(System.Threading.CancellationToken.None))
            {
                if (audioTransmission == null)
                {
                    audioTransmission = audioTransmissionProvider.Provide(cameraId);
                }
            }

            doorStationCallNotifier.NotifyCallAnswered(serialNumber);
            thisClientHasAnswered = true;

            if (!microphoneChecker.IsAnyMicrophoneAvailable)
            {
                hasAnsweredWithoutMicrophone = true;
                ChangeCallState(CallState.OngoingCall);
            }

            Track.Event(TelemetryCategory.DoorStation, TelemetryLabel.ButtonAnswerCallClicked);
            await audioTransmission.StartAsync();
        }

        private void HandleCallStateChanged(CallStateChangedNotification e)
        {
            // After an answer with no microphone the panel keeps its own state, so even a NoCall
            // from the door station is not applied; only EndCall leaves it.
            if (hasAnsweredWithoutMicrophone)
            {
                return;
            }
            
            if (e.NewCallState == CallState.IncomingCall)
            {
                Track.Event(TelemetryCategory.DoorStation, TelemetryLabel.IncomingCallNotification);
            }

            ChangeCallState(e.NewCallState);
        }

        private void ChangeCallState(CallState newCallState)
        {
            // Example: in IncomingCall another client answers and OngoingCall arrives;
            // thisClientHasAnswered is false, so the state becomes NoCall, the ringing stops and
            // the end is reported. Ending from OngoingCall resets both flags so the next call can
            // be answered afresh; ending from IncomingCall leaves them unchanged.
            if (newCallState == CallState.NoCall && CallState == CallState.OngoingCall)
            {
                // We are hanging up, clear other clients state so they are ready to answer new call.
                hasAnsweredWithoutMicrophone = false;
                thisClientHasAnswered = false;
            }
            else if (newCallState == CallState.OngoingCall && !thisClientHasAnswered)
            {
                //Someone else answered
                newCallState = CallState.NoCall;
            }
            
            CallState = newCallState;

            // Any path into NoCall, including a call taken elsewhere, stops this client's
            // transmission if one exists and reports the end for this serial number.
            if (CallState == CallState.NoCall)
            {
                audioTransmission?.Stop();
                doorStationCallNotifier.NotifyCallEnded(serialNumber);
            }

            // Each toggle receives the final state, so the ring plays only in IncomingCall and
            // audio is restored only in OngoingCall.
            ToggleIncomingCallSound(CallState);
            ToggleCallTimer(CallState);
            ToggleAudio(CallState);

            NotifyAllPropertiesChanged();
        }

        private void ToggleIncomingCallSound(CallState newCallState)
        {
            ConditionalExecution(
                newCallState == CallState.IncomingCall,
                () => soundService.PlayIncomingCallSound(this),
                () => soundService.StopCallSound(this));
        }

        /// <summary>
        /// The timer runs only for a call this client answered; in every other state it is stopped.
        /// </summary>
        private void ToggleCallTimer(CallState newCallState)
        {
            ConditionalExecution(
                newCallState == CallState.OngoingCall && thisClientHasAnswered,
                () => callTimer?.Start(),
                () => callTimer?.Stop());
        }

        private void ToggleAudio(CallState newCallState)
        {
            ConditionalExecution(
                newCallState == CallState.OngoingCall,
                audioController.Restore,
                audioController.TurnOff);
        }

        private static void ConditionalExecution(
            bool condition,
            Action toExecuteIfTrue,
            Action toExecuteIfFalse)
        {
            if (condition)
            {
                toExecuteIfTrue.Invoke();
            }
            else
            {
                toExecuteIfFalse.Invoke();
            }
        }

        private System.Windows.Input.ICommand GetOpenDoorCommand(IDoorStationCommandsFactory doorStationCommandsFactory)
        {
            var openDoorCommand = doorStationCommandsFactory.CreateOpenDoorCommand(cameraId);
            // After the door-open command completes, the call is ended and the window closed;
            // whether the button can run is left to the factory's command.
            return new RelayCommandAsync(
                () => openDoorCommand.ExecuteAsync().Then(EndCallAndCloseWindow), 
                () => openDoorCommand.CanExecute(null));
        }
    }
}
