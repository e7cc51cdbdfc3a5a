using System.ComponentModel;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using CameraCompanion.Cameras;

namespace CameraCompanion.Recordings.MotionDetection.Private.Dialog
{
    /// <summary>
    /// Interface to logic that is used for both VMD3, VMDLite and VMD4 dialogs.
    /// </summary>
    internal interface IVmdConfigControlViewModel : IViewModelBase, INotifyPropertyChanged
    {
        /// <summary>
        /// Typed as IViewModelBase because each VMD variant supplies its own overlay view model.
        /// </summary>
        IViewModelBase OverlayControlViewModel { get; }

        /// <summary>
        /// Shared command so the dialog can forward removal of the selected polygon point to the
        /// active variant.
        /// </summary>
        ICommand RemoveSelectedPointCommand { get; }

        /// <summary>
        /// Get new VMD configuration based on user input.
        /// </summary>
        /// <returns>Returns new configuration.</returns>
        IVmdConfiguration GetNewVmdConfiguration();
    }
}
