/*
 * Window view model whose checkbox state says whether recordings are removed too.
 */
using Telvonex.UI.Mvvm;
namespace CameraCompanion.Configuration.Private.Cameras.Private.RemoveCameras
{
    internal interface IRemoveCameraDialogViewModel : IWindowViewModelBase
    {
        bool IsRemoveRecordingsChecked { get; set; }
    }
}
