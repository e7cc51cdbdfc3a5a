using System.ComponentModel;
using CameraCompanion.Recordings.ActionRules;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Recordings.Profiles.MotionSelection
{
    /// <summary>
    /// Define the required configuration of a motion selection control.
    /// </summary>
    public interface IMotionSelectionControlViewModel : IViewModelBase, INotifyPropertyChanged
    {
        /// <summary>
        /// The recording type stored in the current configuration.
        /// </summary>
        RecordingType CurrentRecordingType { get; }

        /// <summary>
        /// The type the user has chosen, which may differ from CurrentRecordingType until it is
        /// saved.
        /// </summary>
        RecordingType GetSelectedRecordingType();
    }
}
