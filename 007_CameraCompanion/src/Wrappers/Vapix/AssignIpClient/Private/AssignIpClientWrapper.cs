/*
 * Changes a camera's IP configuration through the AssignIP client, either by switching it to DHCP
 * or by assigning a fixed address, subnet mask and gateway. Each call checks its inputs, logs the
 * request at info level, converts the Device with the injected converter, and then forwards the
 * call with the caller's cancellation token.
 */
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix.AssignIP;
using System;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;
using System.Threading.Tasks;
using System.Threading;

namespace CameraCompanion.Wrappers.Vapix.AssignIpClient.Private
{
    /// <summary>
    /// Decorator class for the Vapix <see cref="AssignIP"/> device.
    /// </summary>
    internal class AssignIpClientWrapper : IAssignIpClientWrapper
    {
        private readonly IAssignIPClient assignIpClient;
        private readonly IToVapixDeviceConverter toVapixDeviceConverter;

        /// <summary>
        /// Instantiates an instance of <see cref="AssignIpClientWrapper"/>.
        /// </summary>
        /// <param name="assignIpClient">The Vapix AssignIP Client.</param>
        public AssignIpClientWrapper(IAssignIPClient assignIpClient, IToVapixDeviceConverter toVapixDeviceConverter)
        {
            this.assignIpClient = assignIpClient;
            this.toVapixDeviceConverter = toVapixDeviceConverter;
        }
        /// <inheritdoc />
        public async Task EnableDhcpAsync(Devices.Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            // The message is logged before conversion and before the client call, so it appears
            // even when the change fails afterwards.
            Log.Info($"Enabling DHCP for {device}.");
            var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
            await assignIpClient.EnableDhcpAsync(vapixDevice, ct);
        }
        /// <inheritdoc />
        public async Task SetStaticIpAsync(Devices.Device device, string address, string subnetMask, string defaultRouter, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            // Only null is rejected here. The address strings are not parsed, so an empty or
            // malformed value goes to the client unchanged.
            Parameter.RequiresNotNull(address, nameof(address));
            Parameter.RequiresNotNull(subnetMask, nameof(subnetMask));
            Parameter.RequiresNotNull(defaultRouter, nameof(defaultRouter));
            Log.Info($"Assigning static ip to {device}. " +
                $"Ip: {address}, Mask: {subnetMask}, Gateway: {defaultRouter}.");
            var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
            await assignIpClient.SetStaticIpAsync(vapixDevice, address, subnetMask, defaultRouter, ct);
        }
    }
}
