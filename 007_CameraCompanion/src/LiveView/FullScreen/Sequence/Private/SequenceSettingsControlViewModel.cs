/*
 * Exposes the sequence item duration for binding. Reads and writes go straight through to the
 * injected setting, so no copy is held here. It also supplies a localized speed label.
 */
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Mvvm;
using CameraCompanion.Properties;

namespace CameraCompanion.LiveView.FullScreen.Sequence.Private;

internal class SequenceSettingsControlViewModel(ISequenceItemDurationSetting sequenceItemDurationSetting)
    : ViewModelBase
{
    public int SequenceItemDuration
    {
        get => sequenceItemDurationSetting.Value;
        set => sequenceItemDurationSetting.Value = value;
    }

    public static string SequenceSpeedMessage => Resources.CustomizeControlViewModel_SequenceSpeed;
}
