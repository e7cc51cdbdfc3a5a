/*
 * Switches a Device's addressing to DHCP or to a static address with a subnet mask and default
 * router, all three passed as strings.
 */
namespace CameraCompanion.Wrappers.Vapix.AssignIpClient
{
    using CameraCompanion.Devices;
    using System.Threading;
    using System.Threading.Tasks;

    internal interface IAssignIpClientWrapper
    {
        Task EnableDhcpAsync(Device device, CancellationToken ct);
        Task SetStaticIpAsync(Device device, string address, string subnetMask, string defaultRouter, CancellationToken ct);
    }
}
