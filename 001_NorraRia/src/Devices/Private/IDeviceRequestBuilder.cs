/*
 * Builds a Request per device call, taking DTOs for the add, update and topic-add bodies and plain
 * ids elsewhere, plus requests for listing video channels and fetching a channel snapshot.
 */
using NorraRia.Common;

namespace NorraRia.Devices.Private
{
    internal interface IDeviceRequestBuilder
    {
        Request BuildGetDeviceRequest(string deviceId);

        /// <summary>
        /// The id here is a folder id, filling the folder devices path.
        /// </summary>
        Request BuildGetDevicesFromFolderRequest(string id);

        Request BuildAddDeviceRequest(DeviceToAddDto deviceToAddDto);

        Request BuildRemoveDeviceRequest(string deviceId);

        Request BuildUpdateDeviceRequest(string deviceId, DeviceToUpdateDto deviceToUpdateDto);

        Request BuildAddTopicRequest(string deviceId, DeviceTopicToAddRequestDto dto);

        Request BuildGetDeviceEventTopicsRequest(string deviceId);

        Request BuildRemoveTopicRequest(string deviceId, string topicId);

        Request BuildGetAllVideoChannelsRequest(string deviceId);

        Request BuildGetSnapshotRequest(string deviceId, string videoChannelId);
    }
}
