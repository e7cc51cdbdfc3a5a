namespace CameraCompanion.SetupWizard
{
    /// <summary>
    /// The type of a status entry.
    /// </summary>
    internal enum StatusType
    {
        /// <summary>
        /// Zero is Trace, the least severe status.
        /// </summary>
        Trace = 0,
        Error,
        FatalError,
    }
}
