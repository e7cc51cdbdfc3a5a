using Common;
using Telvonex.Vapix.ActionRules;

namespace CameraCompanion.Configuration.ConfigurationTasks
{
    /// <summary>
    /// Provides validation methods for Stream Profiles.
    /// </summary>
    public interface IStreamProfileValidator
    {
        bool IsUsingValidStreamProfile(SerialNumber serialNumber, uint videoSourceIndex, ActionRule actionRule);
    }
}
