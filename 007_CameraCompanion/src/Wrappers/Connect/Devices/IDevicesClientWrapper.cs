/*
 * Wraps device records on the service: listing the devices in a folder, getting, adding, removing
 * and updating one device by SerialNumber, and managing its event topics. TryGetDevicesAsync and
 * GetDeviceEventTopicsAsync return bare immutable lists, and GetDeviceAsync and AddDeviceAsync
 * wrap the device in a ServiceResponse. The remaining four calls return a bool.
 */
namespace CameraCompanion.Wrappers.Connect.Devices
{
    using CameraCompanion.NorraRia.Devices;
    using CameraCompanion.Cameras.TiltOrientations;
    using CameraCompanion.Common.Service;
    using global::Common;
    using System.Collections.Immutable;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;

    public interface IDevicesClientWrapper
    {
        Task<IImmutableList<NorraRiaDeviceInfo>> TryGetDevicesAsync(string folderId, CancellationToken ct);
        Task<ServiceResponse<NorraRiaDeviceInfo>> GetDeviceAsync(SerialNumber serialNumber, CancellationToken ct);
        Task<ServiceResponse<NorraRiaDeviceInfo>> AddDeviceAsync(SerialNumber serialNumber, string name, string address, NetworkCredential credentials, string communicationAgentId, CancellationToken ct);
        Task<bool> RemoveDeviceAsync(SerialNumber serialNumber, CancellationToken ct);
        /// <summary>
        /// C# requires optional parameters to come last, so ct sits before them. Each of the six
        /// optional arguments defaults to null, and callers can pass by name only the ones they
        /// need.
        /// </summary>
        Task<bool> UpdateDeviceAsync(SerialNumber serialNumber, string folderId, CancellationToken ct,
                                     string name = null,
                                     string videoSourceProvider = null,
                                     string recordedVideoProvider = null,
                                     int? videoSourceCount = null,
                                     string certificateThumbprint = null,
                                     TiltOrientation? tiltOrientation = null);
        Task<bool> AddDeviceEventTopicAsync(SerialNumber serialNumber, string eventTopic, CancellationToken ct);
        Task<IImmutableList<DeviceEventTopicInfo>> GetDeviceEventTopicsAsync(SerialNumber serialNumber, CancellationToken ct);
        /// <summary>
        /// Removal takes a topic id, not the event topic string that AddDeviceEventTopicAsync
        /// takes.
        /// </summary>
        Task<bool> RemoveDeviceEventTopicAsync(SerialNumber serialNumber, string topicId, CancellationToken ct);
    }
}
