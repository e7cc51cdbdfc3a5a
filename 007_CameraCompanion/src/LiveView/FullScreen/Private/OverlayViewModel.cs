/*
 * Holds one overlay visibility flag, marked SingleInstance, with change notification through the
 * base Get/Set store.
 */
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.LiveView.FullScreen.Private
{
    [SingleInstance]
    class OverlayViewModel : ViewModelBase, IOverlayViewModel
    {
        public bool IsOverlayVisible
        {
            get => Get<bool>();
            set => Set(value);
        }
    }
}
