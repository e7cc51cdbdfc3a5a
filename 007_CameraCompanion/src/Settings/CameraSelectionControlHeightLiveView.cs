/*
 * Per-user double for the height of the camera selection control in live view, starting at 150.
 */
using CameraCompanion.LiveView.Private;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class CameraSelectionControlHeightLiveView : UserSetting<double>,
        ICameraSelectionControlHeightLiveViewSetting
    {
        public CameraSelectionControlHeightLiveView() : base(150)
        {
        }
    }
}
