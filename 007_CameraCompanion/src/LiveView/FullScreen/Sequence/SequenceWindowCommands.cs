/*
 * Bundles the commands the sequence view binds to, each fixed at construction, together with a
 * low-resolution flag.
 */
using System;
using System.Windows.Input;
using Telvonex.Core.Contracts;

namespace CameraCompanion.LiveView.FullScreen.Sequence;

internal class SequenceWindowCommands(
    ICommand showSplitCommand,
    ICommand exitCommand,
    ICommand toggleShowSequenceCommand,
    ICommand changeStretchModeCommand,
    ICommand changeStreamQualityCommand,
    Func<bool> isLowResolutionMode)
{
    private readonly Func<bool> isLowResolutionMode = isLowResolutionMode;

    public ICommand ShowSplitCommand { get; private set; } = showSplitCommand.CheckIsNotNull();

    public ICommand ExitCommand { get; private set; } = exitCommand.CheckIsNotNull();

    public ICommand ToggleShowSequenceCommand { get; private set; } = toggleShowSequenceCommand.CheckIsNotNull();

    public ICommand ChangeStretchModeCommand { get; private set; } = changeStretchModeCommand.CheckIsNotNull();

    public ICommand ChangeStreamQualityCommand { get; private set; } = changeStreamQualityCommand;

    /// <summary>
    /// The delegate is evaluated on every read, so the flag reflects the caller's current value
    /// rather than one captured at construction.
    /// </summary>
    public bool IsLowResolutionMode => isLowResolutionMode();
}
