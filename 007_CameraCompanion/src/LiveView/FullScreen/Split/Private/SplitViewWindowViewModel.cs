/*
 * Runs the full-screen window that shows cameras either as a grid split or as a timed sequence. It
 * chooses between the two from a persisted setting and the number of non-empty cameras. It holds
 * one split control view model at a time, rebuilt whenever the grid size changes, plus a sequence
 * control view model that is created lazily and dropped when sequence mode ends. Commands from
 * both modes route back here; this class saves the split camera layout before switching, starts
 * per-mode streaming timers, and raises FullscreenEvent on entering either mode and on exit.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Globalization;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Mvvm;
using CameraCompanion.LiveView.FullScreen.Private;
using CameraCompanion.LiveView.FullScreen.Sequence;
using CameraCompanion.Properties;
using CameraCompanion.Recordings.Playback;
using CameraCompanion.Telemetry;
using Common.Settings;
using Microsoft.Win32;
using static Telvonex.Core.Logging.Log;

namespace CameraCompanion.LiveView.FullScreen.Split.Private;

[SingleInstance]
internal class SplitViewWindowViewModel : FullScreenWindowViewModelBase, ISplitViewWindowViewModel
{
    private readonly IFullScreenSettingsService fullScreenSettingsService;
    private readonly Func<SplitControlViewModelParameters, ISplitControlViewModel> splitControlProvider;
    private readonly Func<SequenceControlViewModelParameters, ISequenceControlViewModel> sequenceControlProvider;
    private readonly IShowFullScreenAsSequenceSetting showFullScreenAsSequenceSetting;
    private readonly IVideoStretchSetting videoStretchSetting;
    private readonly IPreferHigherQualityVideoSetting preferHigherQualityVideoSetting;
    private readonly IStreamingTimerService streamingTimerService;
    private readonly FullScreenWindowCommands fullScreenCommands;
    private readonly SequenceWindowCommands sequenceCommands;

    /// <summary>
    /// A value of 0 marks a window with no loaded grid. The fullScreenCommands delegate reads
    /// currentRows at call time, not at construction.
    /// </summary>
    private uint currentRows;
    private uint currentColumns;

    private ISplitControlViewModel? splitControlViewModel;
    private ISequenceControlViewModel? sequenceControlViewModel;

    public SplitViewWindowViewModel(
        IMouseCursorHandler mouseCursorHandler,
        IFullScreenSettingsService fullScreenSettingsService,
        IPowerModeService powerModeService,
        Func<SplitControlViewModelParameters, ISplitControlViewModel> splitControlProvider,
        Func<SequenceControlViewModelParameters, ISequenceControlViewModel> sequenceControlProvider,
        IShowFullScreenAsSequenceSetting showFullScreenAsSequenceSetting,
        IVideoStretchSetting videoStretchSetting,
        IPreferHigherQualityVideoSetting preferHigherQualityVideoSetting,
        IStreamingTimerService streamingTimerService)
        : base(mouseCursorHandler, powerModeService)
    {
        this.fullScreenSettingsService = fullScreenSettingsService;
        this.splitControlProvider = splitControlProvider;
        this.sequenceControlProvider = sequenceControlProvider;
        this.showFullScreenAsSequenceSetting = showFullScreenAsSequenceSetting;
        this.videoStretchSetting = videoStretchSetting;
        this.preferHigherQualityVideoSetting = preferHigherQualityVideoSetting;
        this.streamingTimerService = streamingTimerService;

        ShowSplitCommand = new RelayCommand(ShowSplit);
        ToggleShowSequenceCommand = new RelayCommand(ToggleShowSequenceMode, CanToggleShowSequenceMode);
        WindowState = WindowState.Normal;

        // Both bundles share the split, exit and toggle-sequence commands, but each gets its own
        // stretch and quality RelayCommand instances.
        fullScreenCommands = new FullScreenWindowCommands(ShowSplitCommand, OkCommand,
            ToggleShowSequenceCommand, new RelayCommand(ToggleStretchMode),
            new RelayCommand(ToggleStreamQuality), () => preferHigherQualityVideoSetting.Value,
            () => currentRows);

        sequenceCommands = new SequenceWindowCommands(ShowSplitCommand, OkCommand,
            ToggleShowSequenceCommand, new RelayCommand(ToggleStretchMode),
            new RelayCommand(ToggleStreamQuality),
            () => preferHigherQualityVideoSetting.Value);

        // This 1x1 placeholder keeps splitControlViewModel non-null until the first
        // SplitControlViewModel read. Because the size is still 0 then, that read replaces it with
        // the default-size grid.
        var initialParameters = new SplitControlViewModelParameters(fullScreenCommands, 1U, 1U);
        splitControlViewModel = splitControlProvider(initialParameters);
    }

    #region ISplitViewWindowViewModel

    public event EventHandler<FullScreenEventArgs>? FullscreenEvent;

    public ISplitControlViewModel SplitControlViewModel
    {
        get
        {
            // If either dimension is 0 (the initial state, or after OnUnloaded), the grid is
            // rebuilt at the default split size. Otherwise the existing instance is returned
            // unchanged.
            if (currentColumns == 0U || currentRows == 0U)
            {
                currentColumns = fullScreenSettingsService.DefaultSplitColumns;
                currentRows = fullScreenSettingsService.DefaultSplitRows;
                var parameters = new SplitControlViewModelParameters(fullScreenCommands, currentRows,
                    currentColumns);
                splitControlViewModel = splitControlProvider(parameters);
            }

            return splitControlViewModel!;
        }
    }

    /// <summary>
    /// The sequence view model is created on first read with the current grid size and cached until
    /// IsInSequence is set to false. The parameters constructor throws if either dimension is below
    /// 2.
    /// </summary>
    public ISequenceControlViewModel SequenceControlViewModel =>
        sequenceControlViewModel ??= sequenceControlProvider(new SequenceControlViewModelParameters(
            sequenceCommands, currentRows, currentColumns));

    public override IViewModelBase CurrentContent
    {
        get
        {
            // Every read re-derives the mode. The stored setting wins only when at least two grid
            // cells hold real cameras. For example, with the setting on and one camera, the result
            // is split view, and IsInSequence's setter also writes false back to the setting.
            IsInSequence = showFullScreenAsSequenceSetting.Value;
            var hasAtLeastTwoCameras = SplitControlViewModel.SplitItems
                .Count(item =>
                    item.Camera is not EmptyCamera) >= 2;
            IsInSequence &= hasAtLeastTwoCameras;
            return IsInSequence ? SequenceControlViewModel : SplitControlViewModel;
        }
    }

    public override string FullScreenText => Resources.SplitViewWindowViewModel_FullScreenText;

    #region Commands

    public ICommand ShowSplitCommand { get; }

    public ICommand ToggleShowSequenceCommand { get; }

    #endregion

    #region View properties

    public bool IsLoaded
    {
        get => Get<bool>();
        private set => Set(value);
    }

    public bool IsInSequence
    {
        get => Get<bool>();
        // The value is mirrored into the persisted setting only when it differs. Leaving sequence
        // mode discards the cached sequence view model, so the next read builds one for the
        // current grid.
        set
        {
            Set(value);
            if (showFullScreenAsSequenceSetting.Value != value)
            {
                showFullScreenAsSequenceSetting.Value = IsInSequence;
            }

            if (!value)
            {
                sequenceControlViewModel = null;
            }
        }
    }

    #endregion

    #endregion

    #region IDialogViewModelBase

    public override void OnLoaded()
    {
        base.OnLoaded();

        IsLoaded = true;
        FullscreenEvent?.Invoke(this, IsInSequence
            ? new FullScreenEventArgs(FullScreenEvent.EnterSequence)
            : new FullScreenEventArgs(FullScreenEvent.EnterSplitView));
    }

    public override void OnUnloaded()
    {
        base.OnUnloaded();

        // The split layout is saved before the size is reset, because SaveConfiguration passes
        // currentRows and currentColumns. The zero size then makes the next SplitControlViewModel
        // read reload the defaults.
        splitControlViewModel!.OnUnloaded();
        SaveConfiguration();

        IsLoaded = false;
        currentRows = 0U;
        currentColumns = 0U;

        FullscreenEvent?.Invoke(this, new FullScreenEventArgs(FullScreenEvent.Exit));
    }

    #endregion

    protected override void OnPowerModeChanged(object sender, PowerModeChangedEventArgs eventArgs)
    {
        base.OnPowerModeChanged(sender, eventArgs);
        // Streams are restarted only on resume, not on suspend.
        if (eventArgs.Mode == PowerModes.Resume)
        {
            StartStreaming();
        }
    }

    protected override void OnRenderCapabilityTierChanged(object sender, EventArgs e)
    {
        Info("Render capability tier changed. Starting streams.");
        StartStreaming();
    }

    private void StartStreaming()
    {
        // In sequence mode, reading SequenceControlViewModel creates the view model if none is
        // cached.
        if (IsInSequence)
        {
            foreach (var s in SequenceControlViewModel.SequenceItems)
            {
                s.StartStreaming();
            }
        }
        else
        {
            foreach (ISplitItemControlViewModel s in splitControlViewModel!.SplitItems)
                s.StartStreaming();
        }
    }

    private void ShowSplit(object? parameter)
    {
        // The command parameter is the grid size as text. For example, "3" gives a 3x3 grid;
        // anything that does not parse as a uint is ignored.
        if (!uint.TryParse(parameter as string, out var size))
        {
            return;
        }

        // Choosing the same size while already in split view does nothing. Coming from sequence
        // mode always rebuilds, even at the same size.
        if ((size == currentColumns || size == currentRows) && !IsInSequence)
        {
            return;
        }

        if (IsInSequence)
        {
            CreateSplitViewTimer();
        }

        // IsInSequence is cleared before SaveConfiguration, because SaveConfiguration only saves
        // in split mode. The old size is saved before it is overwritten below.
        IsInSequence = false;
        SaveConfiguration();

        currentColumns = currentRows = size;

        // The previous grid's selected item is passed on to the new grid.
        var parameters =
            new SplitControlViewModelParameters(fullScreenCommands, currentRows, currentColumns,
                splitControlViewModel!.SelectedItem);
        splitControlViewModel = splitControlProvider(parameters);

        NotifyAllPropertiesChanged();
    }

    private void ToggleShowSequenceMode()
    {
        // Saving runs before the flip, so it takes effect only when leaving split mode.
        SaveConfiguration();

        IsInSequence = !IsInSequence;
        if (IsInSequence)
        {
            // Each mode entry creates a streaming timer for that mode; the split timer also
            // records the column count.
            streamingTimerService.CreateTimer(StreamType.Sequence);
        }
        else
        {
            CreateSplitViewTimer();
        }

        FullscreenEvent?.Invoke(this, IsInSequence
            ? new FullScreenEventArgs(FullScreenEvent.EnterSequence)
            : new FullScreenEventArgs(FullScreenEvent.EnterSplitView));

        NotifyAllPropertiesChanged();
    }

    private bool CanToggleShowSequenceMode()
    {
        // Leaving sequence mode is always allowed. Entering it needs at least two non-empty
        // cameras, the same threshold CurrentContent applies.
        return IsInSequence ||
               splitControlViewModel!.SplitItems.Count(item => item.Camera is not EmptyCamera) >= 2;
    }

    private void ToggleStretchMode()
    {
        // The persisted stretch flag is toggled, and the new value is pushed to whichever view is
        // active.
        videoStretchSetting.Value = !videoStretchSetting.Value;
        if (IsInSequence)
        {
            SequenceControlViewModel.ChangeStretchMode(videoStretchSetting.Value);
        }
        else
        {
            SplitControlViewModel.ChangeStretchMode(videoStretchSetting.Value);
        }
    }

    private void ToggleStreamQuality()
    {
        SaveConfiguration();

        // The split layout is saved first, then the quality preference is flipped. The active view
        // rebuilds its items from the new value.
        preferHigherQualityVideoSetting.Value = !preferHigherQualityVideoSetting.Value;
        if (IsInSequence)
        {
            SequenceControlViewModel.ChangeStreamQuality();
        }
        else
        {
            SplitControlViewModel.ChangeStreamQuality();
        }
    }

    private void SaveConfiguration()
    {
        if (!IsInSequence)
        {
            // Only cells with a SelectedCamera are kept, and their Camera is what gets saved, so
            // the list can be shorter than rows times columns.
            var cameras = splitControlViewModel!.SplitItems
                .Where(item => item.SelectedCamera != null)
                .Select(item => item.Camera)
                .ToList();
            fullScreenSettingsService.SaveSplitConfiguration(cameras, currentRows,
                currentColumns);
        }
    }

    private void CreateSplitViewTimer()
    {
        // The column count is written under "Columns" with the invariant culture, so the text does
        // not depend on the user's locale.
        var parameters = new Dictionary<string, string>
        {
            { "Columns", currentColumns.ToString(CultureInfo.InvariantCulture) },
        };

        streamingTimerService.CreateTimer(StreamType.SplitView, parameters.ToImmutableDictionary());
    }
}
