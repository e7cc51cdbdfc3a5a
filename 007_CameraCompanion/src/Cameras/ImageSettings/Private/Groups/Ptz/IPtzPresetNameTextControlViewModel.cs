/*
 * A bindable view model exposing an editable PTZ preset name.
 */
using Telvonex.UI.Mvvm;
using System.ComponentModel;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.Ptz
{
    internal interface IPtzPresetNameTextControlViewModel: IViewModelBase, INotifyPropertyChanged
    {
        string PresetName { get; set; }
    }
}
