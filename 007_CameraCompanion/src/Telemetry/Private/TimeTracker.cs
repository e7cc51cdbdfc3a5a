/*
 * Measures how long the user stays in each workspace and in each full-screen view, and sends those
 * durations as click telemetry. One stopwatch times workspaces: it starts on login, is reset on
 * logout, and each workspace change reports the time since the last change for the workspace being
 * left, unless that is under two seconds or no workspace was seen before. A second stopwatch times
 * full screen: entering starts it, switching between sequence and split view reports the time in
 * the view left and restarts it, and exiting reports and resets it. Dispose reports the open
 * workspace, then unhooks every event and the subscription.
 */
using System;
using System.Diagnostics;
using System.Reactive.Disposables;
using Telvonex.Core.DependencyInjection;
using CameraCompanion.ApplicationStartup.Services;
using CameraCompanion.ApplicationWindow.Workspace;
using CameraCompanion.ApplicationWindow.Workspace.Private;
using CameraCompanion.LiveView.FullScreen.Split;
using CameraCompanion.Sites.LogIn;
using Common.Telemetry;

namespace CameraCompanion.Telemetry.Private
{
    [SingleInstance]
    internal class TimeTracker : IAutoStartedPlugin, IDisposable
    {
        private readonly ISplitViewWindowViewModel splitViewWindowViewModel;
        private readonly ILogOutService logOutService;
        private readonly ILogInService logInService;
        private readonly Stopwatch fullScreenStopwatch;
        private readonly Stopwatch workspaceStopwatch;
        private readonly IDisposable workspaceChangedSubscription;
        /// <summary>
        /// The workspace currently open and being timed; null before the first change and after a
        /// reported close.
        /// </summary>
        private IWorkspace previousWorkspace;
        /// <summary>
        /// Remembers which view the last enter event selected, so Exit can report the right one.
        /// </summary>
        private bool isInSequence;
        /// <summary>
        /// Tells the first enter event apart from later enter events, which only toggle between the
        /// two views.
        /// </summary>
        private bool hasEnteredFullscreen;

        public TimeTracker(IWorkspaceNotifier workspaceNotifier, ISplitViewWindowViewModel splitViewWindowViewModel,
            ILogOutService logOutService, ILogInService logInService)
        {
            this.splitViewWindowViewModel = splitViewWindowViewModel;
            this.logOutService = logOutService;
            this.logInService = logInService;

            workspaceChangedSubscription = workspaceNotifier.OnWorkspaceChanged.Subscribe(n => TrackWorkspaceSwitched(n.NewWorkspace));

            splitViewWindowViewModel.FullscreenEvent += OnFullscreenEvent;
            logOutService.LoggingOut += OnLoggingOut;
            logInService.LoggedIn += OnLoggedin;

            fullScreenStopwatch = new Stopwatch();
            workspaceStopwatch = new Stopwatch();
        }

        public void Dispose()
        {
            // The open workspace is reported before the events are unhooked.
            TrackWorkspaceClosed();

            logInService.LoggedIn -= OnLoggedin;
            splitViewWindowViewModel.FullscreenEvent -= OnFullscreenEvent;
            logOutService.LoggingOut -= OnLoggingOut;
            workspaceChangedSubscription.Dispose();
        }

        public void Start()
        {
        }

        private void OnLoggedin(object caller, EventArgs args)
        {
            // Start on a running stopwatch has no effect, so a repeated login keeps the current
            // timing.
            workspaceStopwatch.Start();
        }

        private void OnLoggingOut(object caller, EventArgs args)
        {
            // Reset stops and zeroes the stopwatch; a switch while stopped reads zero elapsed,
            // falls into the under-two-seconds branch, reports nothing and restarts timing.
            workspaceStopwatch.Reset();
        }

        private void OnFullscreenEvent(object sender, CameraCompanion.LiveView.FullScreen.FullScreenEventArgs args)
        {
            if (args.FullScreenEvent == CameraCompanion.LiveView.FullScreen.FullScreenEvent.Exit)
            {
                TrackExitFullScreen(GetView(isInSequence));
                hasEnteredFullscreen = false;
                return;
            }

            // Every non-Exit event counts as an enter; only EnterSequence selects the sequence
            // view.
            isInSequence = args.FullScreenEvent == CameraCompanion.LiveView.FullScreen.FullScreenEvent.EnterSequence;
            if (!hasEnteredFullscreen)
            {
                TrackEnterFullScreen();
                hasEnteredFullscreen = true;
            }
            else
            {
                // On a toggle the view being left is the opposite of the new one, e.g. entering
                // sequence reports time spent in "Split view".
                TrackToggleShowSequenceMode(GetView(!isInSequence));
            }
        }

        private void TrackWorkspaceSwitched(IWorkspace newWorkspace)
        {
            var timeSpent = workspaceStopwatch.Elapsed;
            // Stays under two seconds are not reported and only restart timing, e.g. 1.5 s sends
            // nothing while 90 s sends one event naming the previous workspace.
            if (previousWorkspace == null || timeSpent.TotalSeconds < 2)
            {
                previousWorkspace = newWorkspace;
                workspaceStopwatch.Reset();
                workspaceStopwatch.Start();
                return;
            }

            var trackData = CreateTrackData(timeSpent).AddPreviousWorkspace(previousWorkspace.TrackName);
            global::Common.Telemetry.Track.Event(TelemetryCategory.Clicks, TelemetryLabel.WorkspaceSwitching, trackData);

            workspaceStopwatch.Reset();
            workspaceStopwatch.Start();
            previousWorkspace = newWorkspace;
        }

        private void TrackEnterFullScreen()
        {
            fullScreenStopwatch.Start();
        }

        private void TrackToggleShowSequenceMode(string previousView)
        {
            var trackData = CreateTrackData(fullScreenStopwatch.Elapsed)
                .AddView(previousView);

            global::Common.Telemetry.Track.Event(TelemetryCategory.Clicks, TelemetryLabel.OpenViewDuration, trackData);

            // The view's time is reported, then the stopwatch restarts from zero for the new view.
            fullScreenStopwatch.Reset();
            fullScreenStopwatch.Start();
        }

        private void TrackExitFullScreen(string previousView)
        {
            var timeSpent = fullScreenStopwatch.Elapsed;
            // Resetting also stops the stopwatch, so the next enter starts timing from zero.
            fullScreenStopwatch.Reset();

            var trackData = CreateTrackData(timeSpent)
                .AddView(previousView);

            global::Common.Telemetry.Track.Event(TelemetryCategory.Clicks, TelemetryLabel.OpenViewDuration, trackData);
        }

        private void TrackWorkspaceClosed()
        {
            // With no workspace seen yet there is nothing to report.
            if (previousWorkspace == null)
            {
                return;
            }

            var timeSpent = workspaceStopwatch.Elapsed;
            workspaceStopwatch.Reset();

            // Short stays are dropped here too, after the stopwatch has already been reset.
            if (timeSpent.TotalSeconds < 2 || previousWorkspace == null)
            {
                return;
            }

            var trackData = CreateTrackData(timeSpent).AddPreviousWorkspace(previousWorkspace.TrackName);
            global::Common.Telemetry.Track.Event(TelemetryCategory.Clicks, TelemetryLabel.WorkspaceSwitching, trackData);

            // Clearing the workspace makes a second call report nothing.
            previousWorkspace = null;
        }

        private static TrackData CreateTrackData(TimeSpan timeSpent)
        {
            return TrackData.Create()
                .AddTimeSpent(timeSpent);
        }

        /// <summary>
        /// Maps the sequence flag to the view name sent with full-screen durations.
        /// </summary>
        private static string GetView(bool isInSequence)
        {
            return isInSequence ? "Sequence view" : "Split view";
        }
    }
}
