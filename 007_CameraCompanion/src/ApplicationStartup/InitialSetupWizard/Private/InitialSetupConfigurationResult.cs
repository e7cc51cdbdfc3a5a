using CameraCompanion.Wizard;

namespace CameraCompanion.ApplicationStartup.InitialSetupWizard.Private
{
    /// <summary>
    /// The first-time setup wizard's pages act at once and hand no state on.
    /// </summary>
    internal class InitialSetupConfigurationResult : IConfigurationResult
    {
    }
}
