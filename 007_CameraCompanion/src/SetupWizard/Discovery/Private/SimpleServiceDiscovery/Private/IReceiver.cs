using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Common.Net;

namespace CameraCompanion.SetupWizard.Discovery.Private.SimpleServiceDiscovery.Private
{
    /// <summary>
    /// Starts a search request in all <see cref="IPAddress"/>es.
    /// </summary>
    internal interface IReceiver
    {
        /// <summary>
        /// Asynchronously send and receive responses to announcement requests with given <see cref="IPAddress"/>.
        /// </summary>
        /// <param name="reportUdpResponseAction">Action to take when announcement response is received.</param>
        /// <param name="deviceTypes">The device types to search for.</param>
        /// <param name="ct">Cancellation Token.</param>
        Task StartAnnouncementRequestAsync(Action<UdpResponse> reportUdpResponseAction, IReadOnlyCollection<DeviceType> deviceTypes, CancellationToken ct);
    }
}
