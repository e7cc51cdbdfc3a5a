using System.Collections.Immutable;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.NorraRia.Devices;
using CameraCompanion.Common.Service;
using Common;

namespace CameraCompanion.Wrappers.Connect.Devices.Private
{
    /// <summary>
    /// Offline there is no cloud service: devices can't be added or removed there and their event
    /// topics can't be read or changed.
    /// </summary>
    internal partial class OfflineDevicesClientWrapper
    {
        public Task<ServiceResponse<NorraRiaDeviceInfo>> AddDeviceAsync(SerialNumber serialNumber, string name, string address, NetworkCredential credentials, string communicationAgentId, CancellationToken ct)
        {
            return Task.FromResult(ServiceResponse<NorraRiaDeviceInfo>.FailedResponse);
        }

        public Task<bool> RemoveDeviceAsync(SerialNumber serialNumber, CancellationToken ct)
        {
            return Task.FromResult(false);
        }

        public Task<bool> AddDeviceEventTopicAsync(SerialNumber serialNumber, string eventTopic, CancellationToken ct)
        {
            return Task.FromResult(false);
        }

        /// <summary>
        /// Null, as when the topics could not be read.
        /// </summary>
        public Task<IImmutableList<DeviceEventTopicInfo>> GetDeviceEventTopicsAsync(SerialNumber serialNumber, CancellationToken ct)
        {
            return Task.FromResult<IImmutableList<DeviceEventTopicInfo>>(null);
        }

        public Task<bool> RemoveDeviceEventTopicAsync(SerialNumber serialNumber, string topicId, CancellationToken ct)
        {
            return Task.FromResult(false);
        }
    }
}
