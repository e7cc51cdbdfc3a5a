/*
 * Port state values; Unknown is zero, so it is the default.
 */
namespace CameraCompanion.Devices.IOPorts
{
    public enum PortState
    {
        Unknown,
        Inactive,
        Active
    }
}
