namespace CameraCompanion.NorraRia.Events
{
    /// <summary>
    /// How a job on the cloud service ended, as its completion event tells.
    /// </summary>
    public enum JobCompletionStatus
    {
        Completed,
        Failed,
        TimedOut
    }
}
