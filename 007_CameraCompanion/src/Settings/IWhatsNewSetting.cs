using CameraCompanion.ApplicationWindow.WhatsNew;
using Common.Settings;

namespace CameraCompanion.Settings
{
    /// <summary>
    /// Per-user record of feature IDs already shown.
    /// </summary>
    internal interface IWhatsNewSetting : IReadWriteSetting<ShownFeatureGuidsSerializable>
    {
    }
}
