using CameraCompanion.ApplicationWindow;

namespace CameraCompanion.OfflineMode
{
    /// <summary>
    /// The screen that enters a site in offline mode.
    /// </summary>
    internal interface IEnterOfflineSiteViewModel : IMainWindowContent
    {
    }
}
