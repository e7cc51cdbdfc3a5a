/*
 * Retrieval returns a plain Task, so the device statuses it obtains reach subscribers of
 * StatisticsRetrieved rather than the caller.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.NorraRia.CloudBridge
{
    /// <summary>
    /// Implemented by CloudBridgeStatisticsService.
    /// </summary>
    internal interface ICloudBridgeStatisticsService
    {
        IObservable<CloudBridgeDeviceStatus> StatisticsRetrieved { get; }

        Task RetrieveStatisticsAsync(CancellationToken ct);
    }
}
