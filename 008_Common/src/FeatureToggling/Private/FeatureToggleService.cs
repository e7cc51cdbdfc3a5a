namespace Common.FeatureToggling.Private
{
    /// <inheritdoc />
    internal class FeatureToggleService : IFeatureToggleService
    {
        /// <summary>
        /// Feedback is sent from the menu's feedback dialog.
        /// </summary>
        public bool FeedbackEnabled => true;

        public bool IsRunningPreview => Features.IsPreview;
    }
}
