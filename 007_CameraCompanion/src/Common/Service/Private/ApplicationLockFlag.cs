/*
 * Records which lock is held: none, software update or application exit.
 */
namespace CameraCompanion.Common.Service.Private
{
    internal enum ApplicationLockFlag
    {
        NotSet,
        SoftwareUpdate,
        ApplicationExit
    }
}
