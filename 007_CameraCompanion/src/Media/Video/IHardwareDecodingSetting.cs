/*
 * Marks the read-write setting that stores a HardwareDecodingSerializable value.
 */
using Common.Settings;

namespace CameraCompanion.Media.Video
{
    internal interface IHardwareDecodingSetting : IReadWriteSetting<HardwareDecodingSerializable>
    {
    }
}
