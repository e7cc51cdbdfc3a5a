using CameraCompanion.Cameras;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.LiveView.MechanicalPtz
{
    internal interface IPtzPresetsMenuItemViewModel : IViewModelBase
    {
        bool HasPtzSupport { get; }

        void UpdatePtzCapabilities(Camera camera);
    }
}
