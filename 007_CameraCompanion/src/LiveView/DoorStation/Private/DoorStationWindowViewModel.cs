/*
 * Drives one door-station pop-up for a single camera by coupling a video control view model with a
 * door-station panel. When the window loads, it subscribes to the panel's call state and the
 * video's actual state, moves itself clear of the other open pop-ups, and suspends cursor hiding
 * if the cursor timer is active. An incoming call turns streaming on and fetches a snapshot in the
 * background. Losing video contact ends the call, and a NoCall state turns streaming off and
 * closes the window. When the window unloads, both subscriptions are disposed and WindowClosed is
 * raised with the camera's serial number, which lets the window service forget the window.
 */
using System;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Telvonex.Vapix;
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.CameraSnapshot;
using CameraCompanion.Common.UI.ConsistentDialogs;
using CameraCompanion.Common.UI.Scheduling.UI.Scheduling;
using CameraCompanion.LiveView.FullScreen;
using CameraCompanion.Media.Video;
using Common.Extensions;
using Common.Help;
using Common.System;
using ActualState = CameraCompanion.Media.Video.ActualState;

namespace CameraCompanion.LiveView.DoorStation.Private;

class DoorStationWindowViewModel : ConsistentWindowViewModelBase, IDoorStationWindowViewModel
{
    /// <summary>
    /// This is the fraction of the maximum dialog width that the window takes on first placement.
    /// </summary>
    private const double InitalWidthToWindowWidthRatio = 0.25;
    private const double DefaultAspectRatio = 16d / 9d;
    /// <summary>
    /// This distance serves twice in AdjustForOverlap: as the minimum spacing between top-left
    /// corners and as the step size for each move.
    /// </summary>
    private const double MinimumDistanceToOtherWindows = 30d;

    private readonly IOpenDoorStationWindows openDoorStationWindows;
    private readonly IScreenParameters screenParameters;
    private readonly IMouseCursorHandler mouseCursorHandler;
    private readonly ISnapshotService snapshotService;
    private readonly ISchedulerProvider schedulerProvider;
    private readonly Camera camera;
    private IDisposable videoStateSubscription;
    private IDisposable videoCallStateSubscription;

    public DoorStationWindowViewModel(Camera camera, Func<DoorStationPanelParameters, IDoorStationPanelViewModel> doorStationPanelProvider,
        IDoorStationWindowLocationSettings windowLocationSettings, IOpenDoorStationWindows openDoorStationWindows,
        IVideoControlViewModelFactory videoControlViewModelFactory, IScreenParameters screenParameters,
        IHelpService helpService, IMouseCursorHandler mouseCursorHandler, ISnapshotService snapshotService,
        ISchedulerProvider schedulerProvider) : base(windowLocationSettings, helpService, HelpId.DoorStation)
    {
        Parameter.RequiresNotNull(camera);

        this.openDoorStationWindows = openDoorStationWindows;
        this.screenParameters = screenParameters;
        this.mouseCursorHandler = mouseCursorHandler;
        this.snapshotService = snapshotService;
        this.schedulerProvider = schedulerProvider;
        this.camera = camera;

        VideoControlViewModel = videoControlViewModelFactory.Create(camera.Id);
        // The panel receives an AudioController that wraps the same video control view model, and
        // it receives CloseWindow as a callback, so it can mute or close this window without a
        // reference to it.
        DoorStationPanelViewModel = doorStationPanelProvider(new DoorStationPanelParameters(
            camera.Id, new AudioController(VideoControlViewModel), VideoControlViewModel, CloseWindow));
    }

    public event EventHandler<DoorStationWindowClosedEventArgs> WindowClosed;

    public ImageSource Snapshot
    {
        get => Get<ImageSource>(nameof(Snapshot));
        private set => Set(value, nameof(Snapshot));
    }

    public IVideoControlViewModel VideoControlViewModel { get; }

    public IDoorStationPanelViewModel DoorStationPanelViewModel { get; }

    public override void OnLoaded()
    {
        base.OnLoaded();
        // The subscriptions are registered before the window is repositioned and before the cursor
        // is suspended.
        RegisterVideoCallStateHandler();
        RegisterVideoStateHandler();
        AdjustForOverlap();
        PreventHidingMouseCursor();
    }

    public override void OnUnloaded()
    {
        base.OnUnloaded();
        // Both subscriptions are disposed before WindowClosed is raised, so no state change is
        // handled after the service has dropped this window.
        videoStateSubscription?.Dispose();
        videoCallStateSubscription?.Dispose();
        WindowClosed?.Invoke(this, new(camera.SerialNumber));
        RestoreHidingMouseCursor();
    }

    protected override void SetInitialLocation()
    {
        State = WindowState.Normal;

        // Example: a maximum dialog area of 1600x900 at 0,0 gives Width 400, Height
        // min(400*16/9≈711.1, 900)=711.1, Top≈94.4 and Left 600, which centres the window in that
        // area.
        var maxDialogSize = DialogSizeHelper.GetMaxDialogSize(Application.Current.MainWindow);

        Width = maxDialogSize.Width * InitalWidthToWindowWidthRatio;
        Height = Math.Min(Width * DefaultAspectRatio, maxDialogSize.Height);
        Top = ((maxDialogSize.Height - Height) / 2.0) + maxDialogSize.Y;
        Left = ((maxDialogSize.Width - Width) / 2.0) + maxDialogSize.X;
    }

    private void RegisterVideoStateHandler()
    {
        // Only NoContact states pass the filter. They end the call on the panel, and if the panel
        // then reports NoCall, HandleCallStateChanged closes the window.
        videoStateSubscription = VideoControlViewModel.ToObservable(vm => vm.ActualState)
            .Where(state => state == ActualState.NoContact).ObserveOn(schedulerProvider.GetScheduler())
            .Subscribe(_ => DoorStationPanelViewModel.EndCall());
    }

    private void RegisterVideoCallStateHandler()
    {
        videoCallStateSubscription = DoorStationPanelViewModel.ToObservable(vm => vm.CallState)
            .ObserveOn(schedulerProvider.GetScheduler())
            .Subscribe(HandleCallStateChanged);
    }

    private void HandleCallStateChanged(CallState callState)
    {
        // Only NoCall and IncomingCall are acted on. Every other call state leaves streaming and
        // the window unchanged.
        if (callState == CallState.NoCall)
        {
            VideoControlViewModel.IsStreamingEnabled = false;
            CloseWindow();
        }
        else if (callState == CallState.IncomingCall)
        {
            // The snapshot fetch is started without being awaited, so streaming is enabled right
            // away. A fault that is not caught inside SetSnapshotAsync is passed to FailOnFaulted.
            SetSnapshotAsync().FailOnFaulted();
            if (!VideoControlViewModel.IsStreamingEnabled)
            {
                VideoControlViewModel.IsStreamingEnabled = true;
            }
        }
    }

    private async Task SetSnapshotAsync()
    {
        try
        {
            // Only VapixException is caught and logged. A null stream leaves the previous Snapshot
            // in place.
            var snapshotStream = await snapshotService.GetHighProfileSnapshotAsync(camera);
            if (snapshotStream is not null)
            {
                SetImage(snapshotStream);
            }
        }
        catch (VapixException ex)
        {
            Log.Warn($"Failed get snapshot from camera {camera}. Error {ex}");
        }
    }

    private void SetImage(Stream snapshotStream)
    {
        var image = new System.Windows.Media.Imaging.BitmapImage();
        image.BeginInit();
        image.StreamSource = snapshotStream;
        image.EndInit();
        // Freezing makes the bitmap read-only, which lets WPF use it on threads other than the one
        // that created it.
        image.Freeze();

        Snapshot = image;
    }

    private void CloseWindow()
    {
        CloseCommand.Execute(null);
    }

    private void PreventHidingMouseCursor()
    {
        if (mouseCursorHandler.IsTimerActive())
        {
            // Cursor hiding is suspended only if its timer is running, but
            // RestoreHidingMouseCursor always calls Unsuspend.
            mouseCursorHandler.Suspend();
        }
    }

    private void RestoreHidingMouseCursor()
    {
        mouseCursorHandler.Unsuspend();
    }

    /// <summary>
    /// Moves the window diagonally in 30-pixel steps until it is at least 30 pixels from every
    /// other pop-up's top-left corner, wrapping to 0 on an telvonex that would go past the screen minus
    /// the taskbar.
    /// </summary>
    private void AdjustForOverlap()
    {
        // Example: with Top 100 and Left 200, and another window at 200,100, the distance is 0.
        // One step moves this window to 230,130, about 42.4 away, so the loop ends.
        while (openDoorStationWindows.GetOpenWindowsPositions(this).Any(point => DistanceTo(point) < MinimumDistanceToOtherWindows))
        {
            if (Top + MinimumDistanceToOtherWindows + Height >
                screenParameters.PrimaryScreenHeight - screenParameters.TaskbarHeight)
            {
                Top = 0;
            }

            if (Left + MinimumDistanceToOtherWindows + Width >
                screenParameters.PrimaryScreenWidth - screenParameters.TaskbarWidth)
            {
                Left = 0;
            }

            Top += MinimumDistanceToOtherWindows;
            Left += MinimumDistanceToOtherWindows;
        }
    }

    /// <summary>
    /// This is the straight-line distance between this window's top-left corner and the given
    /// point.
    /// </summary>
    private double DistanceTo(Point point) => new Vector(Left - point.X, Top - point.Y).Length;

    /// <summary>
    /// Mutes and restores the video's volume for the panel. TurnOff remembers only the volume from
    /// before the first mute, so repeated mutes do not overwrite it.
    /// </summary>
    private class AudioController : IAudioController
    {
        private const int MinimumVolume = 0;
        private readonly IVideoControlViewModel videoControlViewModel;
        private int? volumeBeforeTurningOff;

        public AudioController(IVideoControlViewModel videoControlViewModel)
        {
            Parameter.RequiresNotNull(videoControlViewModel);
            this.videoControlViewModel = videoControlViewModel;
        }

        public bool IsAudioAvailable => videoControlViewModel.HasAudio;

        public void TurnOff()
        {
            // Example: at volume 70, TurnOff saves 70 and sets 0. A second TurnOff keeps the saved
            // 70, and Restore sets 70 and clears the saved value.
            if (volumeBeforeTurningOff is null)
            {
                volumeBeforeTurningOff = videoControlViewModel.Volume;
            }

            videoControlViewModel.Volume = MinimumVolume;
        }

        public void Restore()
        {
            if (volumeBeforeTurningOff is not null)
            {
                videoControlViewModel.Volume = volumeBeforeTurningOff.Value;
                volumeBeforeTurningOff = null;
            }
        }

        public void SetVolume(int volume)
        {
            // The saved pre-mute volume is left untouched here, so a later Restore replaces any
            // volume set this way.
            videoControlViewModel.Volume = volume;
        }
    }
}
