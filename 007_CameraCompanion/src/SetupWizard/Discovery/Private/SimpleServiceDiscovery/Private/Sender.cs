/*
 * Repeatedly multicasts SSDP M-SEARCH requests from one UDP client until cancelled. StartAsync
 * builds one search packet per requested device type. Each packet's search target comes from the
 * first search info whose ValidDeviceType equals that type. The method then sends every packet in
 * turn and waits the configured delay before the next round, reusing the same packets each round.
 * The single-argument constructor uses a five-second delay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Common.Net;

using System.Threading;

namespace CameraCompanion.SetupWizard.Discovery.Private.SimpleServiceDiscovery.Private
{
    internal class Sender : ISender
    {
        private const int DefaultDelayBetweenSearchPacketsInSeconds = 5;

        private readonly TimeSpan delayBetweenSearchPackets;
        /// <summary>
        /// Sent as the MX header, so 6 seconds becomes "MX: 6".
        /// </summary>
        private readonly TimeSpan maxSearchWaitTime = TimeSpan.FromSeconds(6);
        private readonly IEnumerable<ISsdpSearchInfo> searchInfoList;

        public Sender(IEnumerable<ISsdpSearchInfo> searchInfoList) : 
            this(searchInfoList, TimeSpan.FromSeconds(DefaultDelayBetweenSearchPacketsInSeconds))
        {
            this.searchInfoList = searchInfoList;
        }

        public Sender(IEnumerable<ISsdpSearchInfo> searchInfoList, TimeSpan delayBetweenSearchPackets)
        {
            this.searchInfoList = searchInfoList;
            this.delayBetweenSearchPackets = delayBetweenSearchPackets;
        }

        public async Task StartAsync(IUdpClientWrapper udpClient, IReadOnlyCollection<DeviceType> deviceTypes, CancellationToken ct)
        {
            Parameter.RequiresNotNull(udpClient);

            ct.ThrowIfCancellationRequested();

            System.Net.EndPoint localEndPoint = udpClient.LocalEndPoint;
            
            Log.Debug("SSDP sender started on interface {0}", localEndPoint);

            // First throws InvalidOperationException when no search info matches a device type, so
            // one unmatched type stops the sender before any packet goes out.
            List<SsdpPacket> packets = deviceTypes.Select(
                deviceType => SsdpPacket.CreateSearchPacket(maxSearchWaitTime, GetFirstMatchingSearchTarget(deviceType))
                ).ToList();

            while (!ct.IsCancellationRequested)
            {
                foreach (SsdpPacket packet in packets)
                {
                    byte[] datagram = packet.ConvertToBytePacket();
                    await udpClient.SendAsync(datagram, datagram.Length, packet.DestinationIPEndPoint);
                }

                // Cancellation during this delay ends the method with OperationCanceledException
                // rather than through the loop condition.
                await Task.Delay(delayBetweenSearchPackets, ct);
            }

            Log.Info("SSDP sender finished on interface {0}", localEndPoint);
        }

        private string GetFirstMatchingSearchTarget(DeviceType deviceType)
        {
            return searchInfoList.First(info => deviceType.Equals(info.ValidDeviceType)).Service;
        }
    }
}
