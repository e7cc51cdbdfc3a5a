using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Common.Net;

namespace CameraCompanion.SetupWizard.Discovery.Private.SimpleServiceDiscovery.Private
{
    /// <summary>
    /// Receiver on one network interface whose sender sends the search requests on the same
    /// client that receives the answers.
    /// </summary>
    internal class ActiveReceiver : Receiver, IActiveReceiver
    {
        private readonly ISender sender;

        public ActiveReceiver(Func<EndPoint, IUdpClientWrapper> udpClientWrapperProvider, ISender sender, IPEndPoint networkInterfaceEndPoint)
            : base(udpClientWrapperProvider, networkInterfaceEndPoint)
        {
            this.sender = sender;
        }

        protected override Task StartSenderTaskAsync(IUdpClientWrapper udpClient, IReadOnlyCollection<DeviceType> deviceTypes, CancellationToken ct)
        {
            return this.sender.StartAsync(udpClient, deviceTypes, ct);
        }
    }
}
