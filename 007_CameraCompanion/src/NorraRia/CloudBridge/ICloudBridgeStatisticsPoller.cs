using System;
using CameraCompanion.Common.Jobs;
using Telvonex.Core.DependencyInjection;

namespace CameraCompanion.NorraRia.CloudBridge
{
    internal interface ICloudBridgeStatisticsPoller
    {
        void Start();

        void Stop();

        void SetPollingInterval(TimeSpan? pollingRate = null);
    }
}
