/*
 * View model for one camera the user can switch to. It exposes a non-blank name and the command
 * that performs the switch, and both are fixed at construction.
 */
extern alias externalTelvonexCore;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using externalTelvonexCore::Telvonex.Core.Contracts;

namespace CameraCompanion.Devices.Storage.Private.Configuration.SDCard;

internal class SwitchableCameraViewModel : ViewModelBase, ISwitchableCameraViewModel, IViewModelBase
{
    public string Name { get; private set; }

    public ICommand SwitchToCameraCommand { get; private set; }

    /// <summary>
    /// The constructor demands a RelayCommand but exposes it only as an ICommand.
    /// </summary>
    public SwitchableCameraViewModel(string name, RelayCommand switchToCameraCommand)
    {
        Parameter.RequiresNotNullOrWhiteSpace(name, "name");
        Parameter.RequiresNotNull(switchToCameraCommand, "switchToCameraCommand");
        Name = name;
        SwitchToCameraCommand = switchToCameraCommand;
    }
}
