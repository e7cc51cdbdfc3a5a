/*
 * Time dialog's bound state: the default versus custom NTP choice, an all-same-custom flag, the
 * custom address and a warning's WPF visibility.
 */
using System.Windows;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Devices.TimeSettings.Private.TimeDialog
{
    interface ITimeSettingsDialogViewModel : IExtendedDialogViewModelBase
    {
        bool IsDefaultNtp { get; set; }
        bool IsCustomNtp { get; set; }
        bool IsAllSameCustomNtp { get; set; }
        string CustomNtpAddress { get; set; }
        Visibility WarningVisibility { get; }
    }
}
