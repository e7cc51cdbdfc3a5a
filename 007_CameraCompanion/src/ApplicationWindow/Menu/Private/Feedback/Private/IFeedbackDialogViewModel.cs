using Telvonex.UI.Mvvm;

namespace CameraCompanion.ApplicationWindow.Menu.Private.Feedback.Private
{
    /// <summary>
    /// The two categories are fixed here; the list cannot be changed from outside.
    /// </summary>
    internal interface IFeedbackDialogViewModel : IDialogViewModelBase
    {
        FeedbackItem CurrentItem { get; set; }

        string Message { get; set; }
    }
}
