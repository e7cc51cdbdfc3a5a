using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Common.Net;

namespace CameraCompanion.SetupWizard.Discovery.Private.SimpleServiceDiscovery.Private
{
    /// <summary>
    /// Part of <see cref="IReceiver"/> that manage the digging into the responses from <see cref="ISender"/>.
    /// </summary>
    /// <remarks>
    /// An agent trying out a question and asking for answers that he tries to review before reporting.
    ///
    /// In other words get the response and analyze it and kind of send back info to them Receiver that
    /// it knows about the device. Responsible for determining the validity of the response data.
    /// </remarks>
    internal interface ISearchAgent
    {
        /// <summary>
        /// Asynchronously listen to responses to Device announsment requests.
        /// </summary>
        /// <param name="ipAddress">The local <see cref="IPAddress" /> of Receiver bound to port that listens to ssdp responses.</param>
        /// <param name="reportUdpResponseAction">The action to report the UDP response.</param>
        /// <param name="deviceTypes">The device types to search for.</param>
        /// <param name="cancellationToken">Cancellation Token.</param>
        /// <returns> An awaitable task <see langword="async"/>.</returns>
        Task SearchAsync(IPAddress ipAddress, Action<UdpResponse> reportUdpResponseAction, IReadOnlyCollection<DeviceType> deviceTypes, CancellationToken cancellationToken);
    }
}
