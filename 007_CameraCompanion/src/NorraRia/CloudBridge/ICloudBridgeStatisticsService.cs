using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;

namespace CameraCompanion.NorraRia.CloudBridge
{
    internal interface ICloudBridgeStatisticsService
    {
        IObservable<CloudBridgeDeviceStatus> StatisticsRetrieved { get; }

        Task RetrieveStatisticsAsync(CancellationToken ct);
    }
}
