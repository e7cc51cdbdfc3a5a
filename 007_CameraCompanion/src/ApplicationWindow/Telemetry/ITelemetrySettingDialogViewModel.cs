using Telvonex.UI.Mvvm;

namespace CameraCompanion.ApplicationWindow.Telemetry
{
    /// <summary>
    /// The dialog that turns telemetry on or off.
    /// </summary>
    internal interface ITelemetrySettingDialogViewModel : IWindowViewModelBase
    {
    }
}
