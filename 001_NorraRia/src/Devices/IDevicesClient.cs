/*
 * Device operations against the cloud API: adding a device with serial number, name, address,
 * credentials and agent id, removing one, fetching a single device or all devices of a folder,
 * updating device fields, and managing event topics.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using NorraRia.Common;

namespace NorraRia.Devices
{
    public interface IDevicesClient
    {
        Task<Response<DeviceDto>> AddDeviceAsync(string serialNumber, string name, string address, 
                                                 System.Net.NetworkCredential credentials,
                                                 string agentId, CancellationToken ct);

        Task<Response> RemoveDeviceAsync(string deviceId, CancellationToken ct);

        Task<Response<IReadOnlyList<DeviceDto>>> GetDevicesFromFolderAsync(string folderId, CancellationToken ct);

        Task<Response<DeviceDto>> GetDeviceAsync(string deviceId, CancellationToken ct);

        /// <summary>
        /// The cancellation token precedes the optional fields so that each can default to null; a
        /// caller can name only the ones it sets, for example just name.
        /// </summary>
        Task<Response> UpdateDeviceAsync(string deviceId, string folderId, CancellationToken ct, 
                                         string name = null, string videoSourceProvider = null,
                                         string recordedVideoProvider = null, int? videoSourceCount = null, 
                                         string certificateThumbprint = null, TiltOrientation? tiltOrientation = null);

        Task<Response> AddDeviceEventTopicAsync(string deviceId, string eventTopic, CancellationToken ct);

        Task<Response<IReadOnlyList<DeviceTopicsResponseDto>>> GetDeviceEventTopicsAsync(string deviceId,
            CancellationToken ct);

        /// <summary>
        /// Removal takes a topic id, while AddDeviceEventTopicAsync takes the topic text itself.
        /// </summary>
        Task<Response> RemoveDeviceEventTopicAsync(string deviceId, string topicId, CancellationToken ct);
    }
}
