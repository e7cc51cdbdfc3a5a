using CameraCompanion.Settings;

namespace CameraCompanion.LiveView.Private.Settings
{
    /// <summary>
    /// Per user and site; no camera is remembered until one is selected.
    /// </summary>
    internal class SelectedLiveCameraSetting : UserSiteSetting<CameraIdSerializable>, ISelectedLiveCameraSetting
    {
        public SelectedLiveCameraSetting() : base(new CameraIdSerializable())
        {
        }
    }
}
