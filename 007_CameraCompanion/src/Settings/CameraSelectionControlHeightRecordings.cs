/*
 * Per-user double for the height of the camera selection control in the recordings view, starting
 * at 250.
 */
using CameraCompanion.Recordings.Thumbnails;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class CameraSelectionControlHeightRecordings : UserSetting<double>,
        ICameraSelectionControlHeightRecordingsSetting
    {
        public CameraSelectionControlHeightRecordings() : base(250)
        {
        }
    }
}
