using Common.Help;

namespace CameraCompanion.Configuration.Private.Customize
{
    /// <summary>
    /// Implemented by CustomizeControlViewModel.
    /// </summary>
    internal interface ICustomizeControlViewModel : IConfigurationItem
    {
    }
}
