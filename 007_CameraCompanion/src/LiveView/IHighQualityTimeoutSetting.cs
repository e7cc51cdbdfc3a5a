/*
 * A readable and writable setting holding the high quality timeout in its serializable form.
 */
using CameraCompanion.LiveView;
using Common.Settings;

namespace CameraCompanion.LiveView
{
    internal interface IHighQualityTimeoutSetting : IReadWriteSetting<HighQualityTimeoutSerializable>
    {
    }
}
