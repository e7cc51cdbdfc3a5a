using CameraCompanion.Cameras;

namespace CameraCompanion.Recordings.MotionDetection.Private.Dialog
{
    /// <summary>
    /// Factory that chooses the VMD3, VMDLite or VMD4 control view model from the configuration
    /// type.
    /// </summary>
    internal interface IVmdConfigControlViewModelProvider
    {
        /// <summary>
        /// Provide a <see cref="IVmdConfigControlViewModel"/> for a specific camera and vmd configuration.
        /// </summary>
        /// <param name="camera">The camera.</param>
        /// <param name="vmdConfiguration">The vmd configuration.</param>
        /// <returns>Returns a <see cref="IVmdConfigControlViewModel"/>.</returns>
        IVmdConfigControlViewModel Provide(Camera camera, IVmdConfiguration vmdConfiguration);
    }
}
