/*
 * Builds the Request for each firmware client call from the same arguments, minus the cancellation
 * token.
 */
using NorraRia.Common;

namespace NorraRia.Firmware.Private
{
    internal interface IFirmwareRequestBuilder
    {
        Request BuildSetFolderPolicy(string folderId, FirmwareTrack track, ScheduleType scheduleType);

        Request BuildGetFirmwareStatus(string folderId);

        Request BuildTriggerAvailableUpgrade(string deviceId);

        Request BuildGetFirmwareDeployments(string firmwareVersion, string hardwareId, FirmwareTrack track);
    }
}
