/*
 * A read-write setting holding a serializable list of strings for camera order.
 */
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal interface ICameraOrderSetting : IReadWriteSetting<SerializableList<string>>
    {
    }
}
