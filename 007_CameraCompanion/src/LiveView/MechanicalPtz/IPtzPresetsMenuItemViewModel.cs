/*
 * A PTZ presets menu item view model: it tells whether PTZ is supported and takes a camera to
 * update its PTZ capabilities from.
 */
using CameraCompanion.Cameras;

namespace CameraCompanion.LiveView.MechanicalPtz
{
    internal interface IPtzPresetsMenuItemViewModel
    {
        bool HasPtzSupport { get; }

        void UpdatePtzCapabilities(Camera camera);
    }
}
