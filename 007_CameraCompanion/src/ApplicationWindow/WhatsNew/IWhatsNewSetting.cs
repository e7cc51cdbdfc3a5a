/*
 * Stored read-write setting that holds the serializable set of shown feature guids.
 */
using Common.Settings;

namespace CameraCompanion.ApplicationWindow.WhatsNew
{
    internal interface IWhatsNewSetting : IReadWriteSetting<ShownFeatureGuidsSerializable>
    {
    }
}
