/*
 * An interface with no members, adding nothing for implementers.
 */
namespace CameraCompanion.Configuration.NetworkSettings.Private
{
    internal interface IOpenNetworkSettingsDialogCommand
    {
    }
}
