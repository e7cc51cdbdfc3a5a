using CameraCompanion.Common.UI.ConsistentDialogs;
using Common.Settings;

namespace CameraCompanion.Settings
{
    /// <summary>
    /// The main window's stored position, size and state.
    /// </summary>
    internal interface IMainWindowPropertiesSetting : IReadWriteSetting<WindowPropertiesSerializable>
    {
    }
}
