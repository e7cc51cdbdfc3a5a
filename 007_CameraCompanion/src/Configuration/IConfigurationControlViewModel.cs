namespace CameraCompanion.Configuration
{
    /// <summary>
    /// Implemented by ConfigurationControlViewModel.
    /// </summary>
    internal interface IConfigurationControlViewModel
    {
    }
}
