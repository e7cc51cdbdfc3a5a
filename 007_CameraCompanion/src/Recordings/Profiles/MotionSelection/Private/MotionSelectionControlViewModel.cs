using CameraCompanion.Recordings.ActionRules;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Recordings.Profiles.MotionSelection.Private
{
    /// <summary>
    /// The motion recording type of a profile: the one configured now and the one the user picks,
    /// which starts as the configured one.
    /// </summary>
    internal class MotionSelectionControlViewModel : ViewModelBase, IMotionSelectionControlViewModel
    {
        public MotionSelectionControlViewModel(MotionSelectionControlViewModelParameters parameters)
        {
            this.HasPirSupport = parameters.HasPirSupport;
            this.CurrentRecordingType = parameters.RecordingType;
            this.SelectedRecordingType = parameters.RecordingType;
        }

        public bool HasPirSupport { get; }

        public RecordingType CurrentRecordingType { get; }

        public RecordingType SelectedRecordingType
        {
            get => Get<RecordingType>();
            set => Set(value);
        }

        public RecordingType GetSelectedRecordingType()
        {
            return this.SelectedRecordingType;
        }
    }
}
