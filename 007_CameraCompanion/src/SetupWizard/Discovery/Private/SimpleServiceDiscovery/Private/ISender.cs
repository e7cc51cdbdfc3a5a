using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Common.Net;

namespace CameraCompanion.SetupWizard.Discovery.Private.SimpleServiceDiscovery.Private
{
    /// <summary>
    /// Part of <see cref="IReceiver"/> for sending requests for announcement requests on socket.
    /// </summary>
    internal interface ISender
    {
        /// <summary>
        /// Start sending requests for announcement of such on a set interval.
        /// </summary>
        /// <param name="udpClient"> <see cref="IUdpClientWrapper"/> to send request with.</param>
        /// <param name="deviceTypes">The device types to search for.</param>
        /// <param name="ct">Cancellation Token.</param>
        /// <returns> An awaitable task <see langword="async"/>.</returns>
        Task StartAsync(IUdpClientWrapper udpClient, IReadOnlyCollection<DeviceType> deviceTypes, CancellationToken ct);
    }
}
