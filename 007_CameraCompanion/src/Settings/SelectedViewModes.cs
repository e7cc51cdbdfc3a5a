/*
 * Per-user, per-site list of selected view modes, each a ViewModeSettingSerializable. It starts as
 * an empty list.
 */
using Common.Settings;
using CameraCompanion.Media.ViewModes.Private;

namespace CameraCompanion.Settings
{
    internal class SelectedViewModes : UserSiteSetting<SerializableList<ViewModeSettingSerializable>>, 
        ISelectedViewModesSetting 
    {
        public SelectedViewModes() : base(new SerializableList<ViewModeSettingSerializable>())
        {
        }
    }
}
