/*
 * On each poll, fetches all Cloud Bridge device records and sends telemetry for any device whose
 * communication mode differs from the previous poll or that reports P2P errors. It publishes a
 * status for every device. Statuses go through a replay subject that keeps the last two minutes of
 * values, so late subscribers to StatisticsRetrieved still receive recent statuses. Each poll's
 * device list becomes the baseline for the next comparison.
 */
namespace CameraCompanion.NorraRia.CloudBridge.Private.Statistics
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reactive.Subjects;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using ICloudBridgeStatisticsService = CameraCompanion.NorraRia.CloudBridge.ICloudBridgeStatisticsService;

    [SingleInstance]
    internal class CloudBridgeStatisticsService : ICloudBridgeStatisticsService
    {
        private static readonly TimeSpan CacheDurationWindow = TimeSpan.FromMinutes(2);

        private readonly ICloudBridgeService cloudBridgeService;
        private readonly ICloudBridgeStatisticsTelemetryService cloudBridgeStatisticsTelemetryService;
        /// <summary>
        /// This list starts empty, so on the first poll every device counts as changed and sends
        /// telemetry.
        /// </summary>
        private IReadOnlyList<CloudBridgeDevice> communicationModeCache = new List<CloudBridgeDevice>();
        private readonly ReplaySubject<CloudBridgeDeviceStatus> cloudBridgeStatusSubject = new(CacheDurationWindow);

        public CloudBridgeStatisticsService(ICloudBridgeService cloudBridgeService, ICloudBridgeStatisticsTelemetryService cloudBridgeStatisticsTelemetryService)
        {
            this.cloudBridgeService = cloudBridgeService;
            this.cloudBridgeStatisticsTelemetryService = cloudBridgeStatisticsTelemetryService;
        }

        public IObservable<CloudBridgeDeviceStatus> StatisticsRetrieved => this.cloudBridgeStatusSubject;

        public async Task RetrieveStatisticsAsync(CancellationToken ct)
        {
            try
            {
                var cloudBridgeDevices = await this.cloudBridgeService.GetDeviceConfigurationsAsync(ct);
                foreach (var cloudBridgeDevice in cloudBridgeDevices)
                {
                    // For example, a device seen in mode A last poll and in mode B now, or not
                    // seen at all before, triggers telemetry, and so does any positive error
                    // counter even when the mode is unchanged.
                    if (HasCommunicationModeChanged(cloudBridgeDevice) ||
                        cloudBridgeDevice.P2PErrorsCounter > 0)
                    {
                        this.cloudBridgeStatisticsTelemetryService.SendTelemetry(cloudBridgeDevice);
                    }

                    this.cloudBridgeStatusSubject.OnNext(new CloudBridgeDeviceStatus(cloudBridgeDevice.SerialNumber, cloudBridgeDevice.CommunicationMode, cloudBridgeDevice.Protocol));
                }

                // The baseline is replaced only after the whole list has been processed; on
                // cancellation the previous baseline stays.
                communicationModeCache = cloudBridgeDevices;
            }
            catch (OperationCanceledException)
            {
                // Only cancellation is absorbed here; other exceptions propagate to the caller.
                Log.Debug("CloudBridgeStatistics: Polling of communication mode was cancelled.");
            }
        }

        private bool HasCommunicationModeChanged(CloudBridgeDevice cloudBridgeDevice)
        {
            return !this.communicationModeCache.Any(e =>
                e.SerialNumber == cloudBridgeDevice.SerialNumber &&
                e.CommunicationMode == cloudBridgeDevice.CommunicationMode);
        }
    }
}
