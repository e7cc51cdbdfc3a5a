/*
 * Polls Cloud Bridge statistics on a periodic job thread by calling the statistics service's
 * RetrieveStatisticsAsync at the current interval, which is one minute by default. The interval is
 * passed to the thread only in Start, so changing it restarts the job.
 */
namespace CameraCompanion.NorraRia.CloudBridge.Private.Statistics
{
    using System;
    using CameraCompanion.Common.Jobs;
    using Telvonex.Core.DependencyInjection;
    using ICloudBridgeStatisticsPoller = CameraCompanion.NorraRia.CloudBridge.ICloudBridgeStatisticsPoller;

    [SingleInstance]
    internal class CloudBridgeStatisticsPoller : ICloudBridgeStatisticsPoller
    {
        private static readonly TimeSpan DefaultPollRate = TimeSpan.FromMinutes(1);

        private readonly IPeriodicJobThread periodicJobThread;
        private readonly ICloudBridgeStatisticsService cloudBridgeStatisticsService;

        /// <summary>
        /// Read only in Start, so a new value takes effect at the next start.
        /// </summary>
        private TimeSpan timeBetweenPolls = DefaultPollRate;

        public CloudBridgeStatisticsPoller(IPeriodicJobThread periodicJobThread, ICloudBridgeStatisticsService cloudBridgeStatisticsService)
        {
            this.periodicJobThread = periodicJobThread;
            this.cloudBridgeStatisticsService = cloudBridgeStatisticsService;
        }

        public void Start()
        {
            this.periodicJobThread.Start(this.timeBetweenPolls, this.cloudBridgeStatisticsService.RetrieveStatisticsAsync);
        }

        public void Stop()
        {
            this.periodicJobThread.Stop();
        }

        public void SetPollingInterval(TimeSpan? pollingRate = null)
        {
            // Passing null restores the one-minute default. Stop and Start run even if polling was
            // not active, so calling this method also starts polling.
            this.timeBetweenPolls = pollingRate ?? DefaultPollRate;
            this.Stop();
            this.Start();
        }
    }
}
