using CameraCompanion.Cameras;

namespace CameraCompanion.Configuration.Private.Cameras.Private
{
    /// <summary>
    /// Settings panel model for one camera. Status and configuration-state subscriptions live until the
    /// camera is removed, not until this model is dropped.
    /// </summary>
    internal interface ICameraConfigurationViewModel
    {
        CameraId CameraId { get; }

        Camera Camera { get; }
    }
}
