using Common.Settings;

namespace CameraCompanion.LiveView.Private.Settings
{
    /// <summary>
    /// The camera last selected in live view.
    /// </summary>
    internal interface ISelectedLiveCameraSetting : IReadWriteSetting<CameraIdSerializable>
    {
    }
}
