/*
 * Persists the main window's properties per user. It starts from a newly constructed
 * WindowPropertiesSerializable.
 */
using CameraCompanion.ApplicationWindow.Private;
using CameraCompanion.Common.UI.ConsistentDialogs;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class MainWindowProperties : UserSetting<WindowPropertiesSerializable>, IMainWindowPropertiesSetting
    {
        public MainWindowProperties() : base(new WindowPropertiesSerializable())
        {
        }
    }
}
