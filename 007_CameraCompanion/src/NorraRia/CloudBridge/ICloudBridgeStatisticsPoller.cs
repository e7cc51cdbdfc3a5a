/*
 * Controls periodic polling: start, stop, and change the interval, which may also be passed as
 * null.
 */
using System;

namespace CameraCompanion.NorraRia.CloudBridge
{
    /// <summary>
    /// Implemented by CloudBridgeStatisticsPoller.
    /// </summary>
    internal interface ICloudBridgeStatisticsPoller
    {
        void Start();

        void Stop();

        void SetPollingInterval(TimeSpan? pollingRate = null);
    }
}
