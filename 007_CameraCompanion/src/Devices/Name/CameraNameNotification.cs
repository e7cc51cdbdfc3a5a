namespace CameraCompanion.Devices.Name
{
    using Cameras;
    using global::Common.Mediating;

    /// <summary>
    /// Represents a change of a camera's name.
    /// </summary>
    /// <seealso cref="Common.Mediating.IMediatorData" />
    public class CameraNameNotification : IMediatorData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CameraNameNotification"/> class.
        /// </summary>
        /// <param name="cameraId">The camera identifier.</param>
        /// <param name="name">The new name of the camera.</param>
        public CameraNameNotification(CameraId cameraId, string name)
        {
            // The name must not be null; an empty string is still accepted.
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(name);
            CameraId = cameraId;
            Name = name;
        }

        /// <summary>
        /// Gets the identifier of the camera.
        /// </summary>
        public CameraId CameraId { get; }

        /// <summary>
        /// Gets the new name of the camera.
        /// </summary>
        public string Name { get; }
    }
}
