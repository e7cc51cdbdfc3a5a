/*
 * A read-write double setting for the camera selection control's height in recordings.
 */
using Common.Settings;

namespace CameraCompanion.Recordings.Thumbnails
{
    internal interface ICameraSelectionControlHeightRecordingsSetting : IReadWriteSetting<double>
    {
    }
}
