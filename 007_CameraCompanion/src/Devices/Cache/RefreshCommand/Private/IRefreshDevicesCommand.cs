/*
 * Contract for the command that refreshes devices; declares no members.
 */
namespace CameraCompanion.Devices.Cache.RefreshCommand.Private
{
    internal interface IRefreshDevicesCommand
    {
    }
}
