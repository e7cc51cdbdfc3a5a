using Telvonex.UI.Mvvm;
namespace CameraCompanion.Configuration.Private.Cameras.Private
{
    /// <summary>
    /// Implemented by ConfigurationErrorDialogViewModel.
    /// </summary>
    internal interface IConfigurationErrorDialogViewModel : IWindowViewModelBase
    {
    }
}
