/*
 * An empty interface whose implementations are known by this type alone.
 */
namespace CameraCompanion.Devices.Restart
{
    internal interface IRestartCommand
    {
    }
}
