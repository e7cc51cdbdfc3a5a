namespace CameraCompanion.SetupWizard.Finish
{
    /// <summary>
    /// Status of an install step.
    /// </summary>
    internal enum InstallStepStatus
    {
        /// <summary>
        /// Zero is NotStarted.
        /// </summary>
        NotStarted,
        InProgress,
        Completed,
    }
}
