/*
 * A read-write double setting for the camera selection control's live view height.
 */
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal interface ICameraSelectionControlHeightLiveViewSetting : IReadWriteSetting<double>
    {
    }
}
