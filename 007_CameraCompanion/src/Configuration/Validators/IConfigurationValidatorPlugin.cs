using System.Threading.Tasks;
using CameraCompanion.Cameras;

namespace CameraCompanion.Configuration.Validators
{
    /// <summary>
    /// One check of a camera's configuration; the validator service runs them all and reports the
    /// failure of lowest priority.
    /// </summary>
    internal interface IConfigurationValidatorPlugin
    {
        Task<ValidationResult> ValidateAsync(Camera camera);
    }
}
