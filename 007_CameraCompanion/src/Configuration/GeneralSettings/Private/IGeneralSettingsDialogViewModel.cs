/*
 * A window view model for a device's general settings: a fixed serial number and an editable name.
 */
using Telvonex.UI.Mvvm;
using Common;

namespace CameraCompanion.Configuration.GeneralSettings.Private
{
    internal interface IGeneralSettingsDialogViewModel : IWindowViewModelBase
    {
        SerialNumber SerialNumber { get; }

        string Name { get; set; }
    }
}
