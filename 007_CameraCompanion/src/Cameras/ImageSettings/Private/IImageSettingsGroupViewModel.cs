/*
 * One tab of image settings: its name, automation id, group kind and support flag, plus shown and
 * hidden hooks given the shared dialog context.
 */
using System.ComponentModel;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Cameras.ImageSettings.Private
{
    internal interface IImageSettingsGroupViewModel : IViewModelBase, INotifyPropertyChanged
    {
        string Name { get; }
        string TabSelectionAutomationId { get; }
        ImageSettingsGroup ImageSettingsGroup { get; }
        bool IsSupported { get; }
        void OnContentShown(IImageSettingsDialogContext context);
        void OnContentHidden(IImageSettingsDialogContext context);
    }
}
