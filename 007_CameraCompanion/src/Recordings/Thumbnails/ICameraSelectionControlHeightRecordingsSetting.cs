using Common.Settings;

namespace CameraCompanion.Recordings.Thumbnails
{
    internal interface ICameraSelectionControlHeightRecordingsSetting : IReadWriteSetting<double>
    {
    }
}
