/*
 * Times how long it takes, after a login, for a video to start playing, and sends that as a
 * telemetry timing event. Login starts a stopwatch. Logout, a change of the selected live camera,
 * or any workspace change after the first one resets it, and SetPlaying reports nothing while it
 * is reset. A report stops the stopwatch, adds the elapsed time and whether this is the instance's
 * first report, then resets, so each login yields at most one report. Start does nothing, and
 * Dispose detaches the handlers and subscriptions.
 */
using System;
using System.Diagnostics;
using System.Reactive;
using CameraCompanion.ApplicationStartup.Services;
using CameraCompanion.ApplicationWindow.Workspace;
using CameraCompanion.LiveView;
using CameraCompanion.Media.Status;
using CameraCompanion.Sites.LogIn;
using CameraCompanion.Telemetry;
using Common.Telemetry;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Media.Video.Private
{
    [SingleInstance]
    internal class MainVideoTracker : IMainVideoTracker
    {
        private readonly ILogOutService logOutService;
        private readonly ILogInService logInService;
        private readonly IDisposable selectedLiveCameraChangeSubscription;
        private readonly IDisposable workspaceChangedSubscription;
        private readonly Stopwatch stopwatch = new Stopwatch();
        private bool firstTime;
        /// <summary>
        /// Lets OnWorkspaceChanged ignore only the first workspace notification.
        /// </summary>
        private bool initialCall;

        public MainVideoTracker(
            ILogOutService logOutService,
            ISelectedLiveCameraChangeNotifier selectedLiveCameraChangeNotifier,
            IWorkspaceNotifier workspaceNotifier,
            ILogInService logInService)
        {
            this.logOutService = logOutService;
            this.logInService = logInService;

            logInService.LoggedIn += OnStartEvent;
            logOutService.LoggingOut += OnResettingEvent;

            // The lambda adapts the camera-change notification to the event-handler signature by
            // passing nulls.
            selectedLiveCameraChangeSubscription =
                selectedLiveCameraChangeNotifier.SelectedLiveCameraChanged
                    .Subscribe(_ => OnResettingEvent(null, null));

            workspaceChangedSubscription = workspaceNotifier.OnWorkspaceChanged.Subscribe(n => OnWorkspaceChanged());

            firstTime = true;
            initialCall = true;
        }

        public void Dispose()
        {
            logInService.LoggedIn -= OnStartEvent;
            logOutService.LoggingOut -= OnResettingEvent;
            selectedLiveCameraChangeSubscription?.Dispose();
            workspaceChangedSubscription?.Dispose();
        }

        public void Start()
        {
        }

        public void Reset()
        {
            // Stopwatch.Reset also stops the stopwatch, so SetPlaying returns early until the next
            // login.
            stopwatch.Reset();
        }

        public void SetPlaying(TrackData trackData)
        {
            if (!stopwatch.IsRunning)
            {
                return;
            }

            stopwatch.Stop();

            trackData
                .AddTime(stopwatch.Elapsed)
                .AddFirstTime(firstTime);
            Track.Event(TelemetryCategory.Timing, TelemetryLabel.VideoLoaded, trackData);
            Reset();
            // Cleared only after a report is sent, so a reset before the first playback leaves it
            // true.
            firstTime = false;
        }

        private void OnWorkspaceChanged()
        {
            if (initialCall)
            {
                initialCall = false;
                return;
            }
            Reset();
        }

        private void OnResettingEvent(object sender, EventArgs eventArgs)
        {
            Reset();
        }

        private void OnStartEvent(object sender, EventArgs eventArgs)
        {
            StartTiming();
        }

        private void StartTiming()
        {
            // A second login while timing keeps the earlier start time.
            if (stopwatch.IsRunning)
            {
                return;
            }

            stopwatch.Start();
        }
    }
}
