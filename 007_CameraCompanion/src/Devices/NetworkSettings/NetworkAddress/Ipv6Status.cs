/*
 * IPv6 support state; Unknown is zero and so the default value.
 */
namespace CameraCompanion.Devices.NetworkSettings.NetworkAddress
{
    public enum Ipv6Status
    {
        Unknown, 
        SupportedAndDisabled,
        SupportedAndEnabled,
        NotSupported
    }
}
