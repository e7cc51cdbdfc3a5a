/*
 * Overlay view model with no properties or behaviour, marked with the Offline attribute.
 */
namespace CameraCompanion.LiveView.Overlay.Private
{
    using CameraCompanion.Properties;
    using Telvonex.UI.Mvvm;
    using global::Common.DependencyInjection;

    [Offline]
    internal class OfflineOverlayViewModel : ViewModelBase, IOverlayViewModel
    {
        public OfflineOverlayViewModel() { }
    }
}
