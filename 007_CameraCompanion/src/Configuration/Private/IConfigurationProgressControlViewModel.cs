namespace CameraCompanion.Configuration.Private
{
    /// <summary>
    /// Implemented by ConfigurationProgressControlViewModel.
    /// </summary>
    internal interface IConfigurationProgressControlViewModel
    {
    }
}
