using CameraCompanion.Common.UI.ConsistentDialogs;
using Common.Settings;

namespace CameraCompanion.ApplicationWindow.Private
{
    /// <summary>
    /// The main window's stored position, size and state.
    /// </summary>
    internal interface IMainWindowPropertiesSetting : IReadWriteSetting<WindowPropertiesSerializable>
    {
    }
}
