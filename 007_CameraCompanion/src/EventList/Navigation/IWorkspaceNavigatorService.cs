/*
 * Navigates from an event to the live view or recording workspace of a device video source.
 * Recording also takes a timestamp, and site defaults to null when omitted.
 */
using System;
using System.Threading.Tasks;
using CameraCompanion.Devices.Cache;
using CameraCompanion.Sites;
using Common;
using Common.Logging;
using System.Threading;

namespace CameraCompanion.EventList.Navigation
{
    interface IWorkspaceNavigatorService
    {
        Task NavigateToLiveViewWorkspaceAsync(SerialNumber serialNumber, uint videoSourceIndex, CancellationToken ct, Site site = null);
        Task NavigateToRecordingWorkspaceAsync(SerialNumber serialNumber, uint videoSourceIndex, DateTime timestamp, CancellationToken ct, Site site = null);
    }
}
