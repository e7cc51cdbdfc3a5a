/*
 * Installation stages; Started is first and so the default value.
 */
namespace CameraCompanion.Installation
{
    enum InstallationProgress
    {
        Started,
        SettingUpOfflineMode,
        Completed
    }
}
