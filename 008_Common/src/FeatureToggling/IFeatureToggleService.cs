/*
 * Read-only flags for whether feedback is enabled and whether a preview build is running.
 */
namespace Common.FeatureToggling
{
    public interface IFeatureToggleService
    {
        bool FeedbackEnabled { get; }

        bool IsRunningPreview { get; }
    }
}
