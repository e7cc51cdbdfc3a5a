namespace CameraCompanion.Cameras.ErrorStatus.ConfigurableError
{
    /// <summary>
    /// A camera error from a configuration that failed on a device that answered.
    /// </summary>
    public interface IConfigurableCameraError : ICameraError
    {
    }
}
