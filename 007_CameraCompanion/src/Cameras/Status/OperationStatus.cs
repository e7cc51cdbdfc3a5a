namespace CameraCompanion.Cameras.Status
{
    /// <summary>
    /// The progress of one configuration operation.
    /// </summary>
    public enum OperationStatus
    {
        NotStarted,
        Ongoing,
        Completed
    }
}
