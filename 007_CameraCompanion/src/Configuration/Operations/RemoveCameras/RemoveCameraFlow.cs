namespace CameraCompanion.Configuration.Operations.RemoveCameras
{
    /// <summary>
    /// Whether the removal goes on after a step.
    /// </summary>
    public enum RemoveCameraFlow
    {
        Continue,
        Abort
    }
}
