using Common.Settings;

namespace CameraCompanion.ApplicationWindow.Menu.Private.Feedback.Private
{
    /// <summary>
    /// Read-only application setting; it defaults to a FeedbackMailServer without a host.
    /// </summary>
    internal interface IFeedbackMailServerSetting : IReadSetting<FeedbackMailServer>
    {
    }
}
