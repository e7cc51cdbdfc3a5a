namespace CameraCompanion.NorraRia.Session
{
    /// <summary>
    /// Whether the cloud service still accepts the session (Unknown when it could not be asked).
    /// </summary>
    public enum SessionValidationResult
    {
        Unknown,
        Valid,
        Invalid
    }
}
