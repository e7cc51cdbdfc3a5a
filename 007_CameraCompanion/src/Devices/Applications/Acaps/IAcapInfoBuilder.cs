/*
 * Contract for building camera application info; declares no members.
 */
namespace CameraCompanion.Devices.Applications.Acaps
{
    internal interface IAcapInfoBuilder
    {
    }
}
