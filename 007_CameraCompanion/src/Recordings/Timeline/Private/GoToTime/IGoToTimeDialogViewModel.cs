using Telvonex.UI.Mvvm;

namespace CameraCompanion.Recordings.Timeline.Private.GoToTime
{
    /// <summary>
    /// The view model for <see cref="GoToTimeDialog"/>.
    /// </summary>
    internal interface IGoToTimeDialogViewModel : IExtendedDialogViewModelBase
    {
        /// <summary>
        /// Gets or sets the time text in the dialog.
        /// </summary>
        string TimeText { get; set; }
    }
}
