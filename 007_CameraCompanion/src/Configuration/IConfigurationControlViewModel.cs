using CameraCompanion.ApplicationWindow.Workspace;

namespace CameraCompanion.Configuration
{
    /// <summary>
    /// Implemented by ConfigurationControlViewModel.
    /// </summary>
    internal interface IConfigurationControlViewModel : IWorkspace
    {
    }
}
