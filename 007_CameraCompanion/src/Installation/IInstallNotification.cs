using Common.Mediating;

namespace CameraCompanion.Installation
{
    /// <summary>
    /// A notification about the installation of devices.
    /// </summary>
    internal interface IInstallNotification : IMediatorData
    {
    }
}
