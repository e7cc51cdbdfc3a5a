/*
 * An empty interface whose implementations are known by this type alone.
 */
namespace CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage.Installation.Private.Tunnel
{
    internal interface INvrTunnelStorageInstallationService
    {
    }
}
