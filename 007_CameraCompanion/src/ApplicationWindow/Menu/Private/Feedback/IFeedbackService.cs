using System.Threading.Tasks;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.ApplicationWindow.Menu.Private.Feedback
{
    /// <summary>
    /// Shows the feedback dialog.
    /// </summary>
    internal interface IFeedbackService
    {
        Task ShowFeedbackDialogAsync(IViewModelBase owner);
    }
}
