using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.ApplicationWindow.Menu.Private.Feedback.Private
{
    /// <summary>
    /// Sends the user's feedback by e-mail.
    /// </summary>
    internal interface IFeedbackSender
    {
        Task SendFeedbackAsync(FeedbackCategory category, string message, CancellationToken ct);
    }
}
