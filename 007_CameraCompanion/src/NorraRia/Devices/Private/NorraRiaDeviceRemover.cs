/*
 * Removes devices and their communication agents from NorraRia, either for one camera as a step in
 * the camera-removal flow or for every device and agent in a site folder. For one camera,
 * ExecuteAsync looks up the NorraRia device by serial number and passes its serial number and
 * agent id to RemoveDeviceAndAgentAsync. That method deletes the device from the cloud bridge,
 * removes it through the devices client, and removes the agent only if no other local device uses
 * the same agent id. Site-wide removal removes all devices in the folder concurrently, then all
 * agents, and succeeds only if every removal returned true.
 */
using CameraCompanion.NorraRia.Communication;
using CameraCompanion.NorraRia.CloudBridge;
using CameraCompanion.Wrappers.Connect.Devices;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration.Operations.RemoveCameras;
using CameraCompanion.Configuration.Private.Cameras.Private.RemoveCameras;
using CameraCompanion.Configuration;
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using System.Linq;
using CameraCompanion.Common.Service;
using System.Collections.Immutable;
using Common.Extensions;
using CameraCompanion.Devices;
using Common;

namespace CameraCompanion.NorraRia.Devices.Private
{
    /// <summary>
    /// <see cref="INorraRiaDeviceRemover"/>
    /// </summary>
    internal class NorraRiaDeviceRemover : INorraRiaDeviceRemover, IRemoveCameraOperation
    {
        private readonly IDevicesClientWrapper devicesClientWrapper;
        private readonly ICommunicationAgentService communicationAgentService;
        private readonly ICloudBridgeService cloudBridgeService;
        /// <summary>
        /// Supplies the local device list that decides whether an agent is shared and must be kept.
        /// </summary>
        private readonly IDeviceService deviceService;

        /// <summary>
        /// Initializes a new instance of the <see cref="NorraRiaDeviceRemover"/> class.
        /// </summary>
        /// <param name="devicesClientWrapper">Wrapper abstraction to communicate with NorraRia devices.</param>
        /// <param name="communicationAgentService">Wrapper abstraction to communicate with NorraRia agents.</param>
        /// <param name="cloudBridgeService">Wrapper abstraction to communicate with cloud bridge.</param>
        /// <param name="deviceService">Service to provide local companion devices.</param>
        public NorraRiaDeviceRemover(IDevicesClientWrapper devicesClientWrapper, ICommunicationAgentService communicationAgentService,
            ICloudBridgeService cloudBridgeService, IDeviceService deviceService)
        {
            this.devicesClientWrapper = devicesClientWrapper;
            this.communicationAgentService = communicationAgentService;
            this.cloudBridgeService = cloudBridgeService;
            this.deviceService = deviceService;
        }

        /// <inheritdoc/>
        public OperationOrder OperationOrder => OperationOrder.RemoveNorraRiaCamera;

        /// <inheritdoc/>
        public Task<bool> ShouldExecuteAsync(Camera camera, RemoveCameraOptions options) => Task.FromResult(true);

        /// <inheritdoc/>
        public async Task<RemoveCameraFlow> ExecuteAsync(Camera camera, RemoveCameraOptions options, CancellationToken ct)
        {
            Parameter.RequiresNotNull(camera);
            Parameter.RequiresNotNull(options);

            Log.Info($"Removing {camera} from NorraRia and its agent.");
            // The agent id used below comes from this NorraRia response, not from the camera
            // object.
            var deviceResponse = await devicesClientWrapper.GetDeviceAsync(camera.SerialNumber, ct);

            // A failed lookup returns Abort instead of Continue, and nothing is removed.
            if (!deviceResponse.TryGetResult(out var device))
            {
                Log.Warn($"Could not remove {camera}");
                return RemoveCameraFlow.Abort;
            }

            var result = await RemoveDeviceAndAgentAsync(device.SerialNumber, device.AgentId, ct);
            // An agent that fails to be removed still gives true, so only a failed lookup or a
            // failed device removal gives Abort.
            return result ? RemoveCameraFlow.Continue : RemoveCameraFlow.Abort;
        }

        /// <inheritdoc/>
        public async Task<bool> RemoveAllDevicesInSiteAsync(string folderId, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(folderId);
            Log.Info($"Removing all devices in site {folderId}");
            // Device removal here runs with CancellationToken.None, while agent removal honours
            // ct; both steps run even when the first fails, so the log can report each outcome
            // separately.
            bool removeAllDevicesSuccess = await RemoveAllDevicesAsync(folderId);
            bool removeAllAgentsSuccess = await RemoveAllAgentsAsync(folderId, ct);
            if (!removeAllDevicesSuccess || !removeAllAgentsSuccess)
            {
                Log.Warn($"Could not remove all resources in site {folderId}. " +
                    $"All devices removed: {removeAllDevicesSuccess}, " +
                    $"all agents removed: {removeAllAgentsSuccess}");
                return false;
            }

            return true;
        }

        /// <inheritdoc/>
        public async Task<bool> RemoveDeviceAndAgentAsync(SerialNumber serialNumber, string agentId, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace((string)serialNumber);
            Parameter.RequiresNotNullOrWhiteSpace(agentId);

            // The cloud bridge deletion runs first and returns no outcome to check; NorraRia
            // removal goes ahead regardless.
            await cloudBridgeService.DeleteDeviceAsync(serialNumber, ct);

            bool removeDeviceSuccess = await RemoveDeviceAsync(serialNumber, ct);
            if (!removeDeviceSuccess)
            {
                return false;
            }

            // Example: cameras A and B share agent X; removing A leaves X in place because B still
            // uses it, while a later removal of B removes X once A is gone from the local list.
            if (!IsAnyOneElseUsingMyAgentId(agentId, (string)serialNumber))
            {
                var removeAgentSuccess = await communicationAgentService.RemoveAgentAsync(agentId, ct);
                if (!removeAgentSuccess)
                {
                    // The device is already removed at this point, so the agent failure is only
                    // logged and the method still reports success.
                    Log.Info($"Failed to remove agent {agentId} from NorraRia.");
                    return true;
                }
            }

            Log.Info($"Successfully removed device {serialNumber} from NorraRia.");
            return true;
        }

        private async Task<bool> RemoveAllDevicesAsync(string folderId)
        {
            var deviceList = await devicesClientWrapper.TryGetDevicesAsync(folderId, CancellationToken.None);
            // A null or empty list counts as success, since there is nothing to remove.
            if (deviceList == null || deviceList.IsEmpty())
            {
                //The list do not exist or is empty, nothing to remove
                return true;
            }

            // All removals run at once; the result is true only if every call returned true, so a
            // single false fails the whole site removal.
            return (await Task.WhenAll(deviceList.Select(device => RemoveDeviceAsync(device.SerialNumber, CancellationToken.None)).ToList())).All(r => r);
        }

        private async Task<bool> RemoveAllAgentsAsync(string folderId, CancellationToken ct)
        {
            var agentList = await communicationAgentService.GetAllAgentsInFolderAsync(folderId, ct);
            // Only null is checked here; an empty list also gives true, because All over no
            // results is true.
            if (agentList == null)
            {
                //The list do not exist, nothing to remove
                return true;
            }

            return (await Task.WhenAll(agentList.Select(agent => communicationAgentService.RemoveAgentAsync(agent.Id, ct)).ToList())).All(r => r);
        }

        private async Task<bool> RemoveDeviceAsync(SerialNumber serialNumber, CancellationToken ct)
        {
            Log.Info($"Removing device {serialNumber} from NorraRia.");
            return await devicesClientWrapper.RemoveDeviceAsync(serialNumber, ct);
        }

        /// <summary>
        /// The device being removed is excluded by serial number so that it does not count as
        /// sharing its own agent.
        /// </summary>
        private bool IsAnyOneElseUsingMyAgentId(string myAgentId, string mySerialNumber) => deviceService.GetDevices().Any(device => device.AgentId == myAgentId && device.SerialNumber != (SerialNumber)mySerialNumber);
    }
}
