using System.ComponentModel;
using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Recordings.MotionDetection.Private.Dialog
{
    /// <summary>
    /// Dialog that combines a VMD configuration control with a live video control.
    /// </summary>
    internal interface IVmdDialogViewModel : IExtendedDialogViewModelBase, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the VMD configuration control view model.
        /// </summary>
        IVmdConfigControlViewModel VmdConfigControlViewModel { get; }

        /// <summary>
        /// Gets the VMD dialog video control view model.
        /// </summary>
        IVmdVideoControlViewModel VmdVideoControlViewModel { get; }

        /// <summary>
        /// Exposed again here so dialog bindings do not need to reach into the config control.
        /// </summary>
        ICommand RemoveSelectedPointCommand { get; }

        /// <summary>
        /// Gets the VMD configuration.
        /// </summary>
        IVmdConfiguration VmdConfiguration { get; }

        /// <summary>
        /// Exposed again from the config control for binding in the dialog view.
        /// </summary>
        IViewModelBase OverlayControlViewModel { get; }
    }
}
