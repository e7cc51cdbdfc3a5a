using System.Threading.Tasks;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration.Validators;

namespace CameraCompanion.Recordings.LedStatus
{
    /// <summary>
    /// Reports a configuration error when a camera that supports storage-status LEDs has no LED action
    /// rule for its selected storage.
    /// </summary>
    internal interface IConfigurationValidatorPlugin
    {
        Task<ValidationResult> ValidateAsync(Camera camera);
    }
}
