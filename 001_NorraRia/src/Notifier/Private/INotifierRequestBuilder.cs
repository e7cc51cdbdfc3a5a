/*
 * Request shapes for the notifier client; set and delete carry their schedule details as DTOs.
 */
using NorraRia.Common;

namespace NorraRia.Notifier.Private
{
    internal interface INotifierRequestBuilder
    {
        Request BuildGetDeviceScheduleRequest(string deviceId);

        Request BuildDeleteDeviceScheduleRequest(string deviceId, ScheduleToDeleteDto scheduleToDeleteDto);

        Request BuildSetDeviceScheduleRequest(string deviceId, ScheduleDto scheduleDto);
    }
}
