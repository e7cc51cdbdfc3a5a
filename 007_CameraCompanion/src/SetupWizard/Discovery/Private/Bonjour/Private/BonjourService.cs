/*
 * Runs a Bonjour (mDNS) device search on every local interface address at once and reports
 * matching devices through a progress callback. For each interface it opens a UDP client and
 * starts three cooperating tasks that share one linked cancellation source. A sender multicasts
 * every search packet and repeats after a delay. A receiver pushes raw replies into a blocking
 * collection. A processor takes the replies, parses them, informs the mediator and passes devices
 * of the requested types on. Whichever task ends first cancels the shared source, which closes the
 * socket and so stops the other two.
 */
namespace CameraCompanion.SetupWizard.Discovery.Private.Bonjour.Private
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading;
    using System.Threading.Tasks;

    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading;
    using global::Common.Net;

    internal class BonjourService : IBonjourService
    {
        /// <summary>
        /// The well-known IPv4 multicast group for mDNS; search packets are sent here.
        /// </summary>
        private static readonly IPAddress BonjourMulticastAddress = IPAddress.Parse("224.0.0.251");

        /// <summary>
        /// Referring to BonjourPortPassiveSearch before its declaration works because a const is a
        /// compile-time value, not a static field that still needs initializing.
        /// </summary>
        private static readonly IPEndPoint AnnounceEndPoint = new(BonjourMulticastAddress, BonjourPortPassiveSearch);

        private const int BonjourPortPassiveSearch = 5353;

        /// <summary>
        /// Milliseconds to wait between rounds of search packets.
        /// </summary>
        private const int AnnouncementDelay = 6000;

        /// <summary>
        /// Socket receive buffer size in bytes, which leaves room for replies that arrive while the
        /// receiver is between reads.
        /// </summary>
        private const int ReceiveBufferSize = 200000;

        private const int SocketTimeToLive = 64;

        private readonly IBonjourParser parser;

        private readonly INetworkHelper networkHelper;

        private readonly IDiscoveryMediator discoveryMediator;

        /// <summary>
        /// Used twice: to build outgoing search packets and as input to the parser, so replies are
        /// matched against the same set that was searched for.
        /// </summary>
        private readonly IEnumerable<IBonjourSearchInfo> searchInfos;

        public BonjourService(IBonjourParser parser, INetworkHelper networkHelper, IEnumerable<IBonjourSearchInfo> searchInfos, IDiscoveryMediator discoveryMediator)
        {
            this.parser = parser;
            this.networkHelper = networkHelper;
            this.searchInfos = searchInfos;
            this.discoveryMediator = discoveryMediator;
        }

        /// <summary>
        /// Searches on all interfaces concurrently and completes once each one has finished; with
        /// no interface addresses it completes at once. Requested types are a filter only: packets
        /// are still sent for every search info.
        /// </summary>
        public async Task SearchAsync(Action<DiscoveredDevice> progress, IImmutableList<DeviceType> deviceTypes, CancellationToken ct)
        {
            Log.Debug("Bonjour discovery search starting.");
            IList<Task> tasks = new List<Task>();
            foreach (IPAddress networkInterfaceAddress in networkHelper.GetInterfaceAddresses())
            {
                Log.Debug("Starting Bonjour discovery on network interface {0}", networkInterfaceAddress);
                tasks.Add(SearchAsync(progress, networkInterfaceAddress, deviceTypes, ct));
            }

            Log.Debug("Waiting for search to finish");
            await Task.WhenAll(tasks);
            Log.Debug("Bonjour discovery completed.");
        }

        /// <summary>
        /// Owns the UDP client and the packet queue for one interface, and disposes both only after
        /// all three tasks have ended.
        /// </summary>
        private async Task SearchAsync(
            Action<DiscoveredDevice> progress,
            IPAddress networkInterfaceAddress,
            IReadOnlyCollection<DeviceType> deviceTypes,
            CancellationToken ct)
        {
            UdpClient udpClient = null;
            try
            {
                // Port 0 lets the OS choose an ephemeral port, so CreateUdpClient does not join
                // the multicast group and only datagrams sent to this socket's own port arrive.
                udpClient = CreateUdpClient(networkInterfaceAddress, 0);
            }
            catch (SocketException exception)
            {
                Log.Warn($"Error when creating udp client for {networkInterfaceAddress}. {exception}");
                // A socket failure on one interface is logged and swallowed, so the searches on
                // other interfaces carry on and the overall WhenAll does not fault.
                return;
            }

            // The linked source lets the tasks cancel each other without cancelling the caller's
            // token, while cancellation by the caller still flows in. The registration closes the
            // client on cancel, which is what unblocks the synchronous Receive call.
            using (CancellationTokenSource cts = CancellationTokenSource.CreateLinkedTokenSource(ct))
            using (cts.Token.Register(() => CloseClient(udpClient)))
            {
                // The await sits inside the using, so the collection is disposed only after the
                // receiver and the processor have stopped touching it.
                using (BlockingCollection<byte[]> packetsToProcess = new())
                {
                    // Start 3 tasks and wait until all are complete:
                    // 1. Receive packets from the interface
                    // 2. Parse the packets in the background and call the progress
                    // 3. Send search packets to the interface
                    await InnerSearchAsync(progress, networkInterfaceAddress, deviceTypes, ct, udpClient, packetsToProcess, cts);
                }
            }
        }

        private Task InnerSearchAsync(
            Action<DiscoveredDevice> progress,
            IPAddress networkInterfaceAddress,
            IReadOnlyCollection<DeviceType> deviceTypes,
            CancellationToken ct,
            UdpClient udpClient,
            BlockingCollection<byte[]> packetsToProcess,
            CancellationTokenSource cts)
        {
            // Receiving and processing block synchronously on the socket and the collection, which
            // is why they run through LongRunningTask rather than as async methods.
            Task receiveAnnouncements = LongRunningTask.Run(() => ReceiveAnnouncements(udpClient, networkInterfaceAddress, packetsToProcess, cts), ct);

            Task processData = LongRunningTask.Run(
                () => ProcessData(networkInterfaceAddress, packetsToProcess, progress, deviceTypes, cts), ct);

            // Sending is truly asynchronous and starts immediately on the calling context.
            Task sendPackets = SendSearchPacketsAsync(udpClient, cts);

            // Each of the three tasks cancels cts in its finally block, so the end or failure of
            // any one of them makes the others finish too.
            return Task.WhenAll(receiveAnnouncements, processData, sendPackets);
        }

        private async Task SendSearchPacketsAsync(UdpClient udpClient, CancellationTokenSource cts)
        {
            try
            {
                Log.Debug("Starting Bonjour discovery search.");
                // Each round sends every search packet in turn, then waits. Cancellation is seen
                // either here or as an OperationCanceledException thrown by the delay.
                while (!cts.IsCancellationRequested)
                {
                    foreach (IBonjourSearchInfo searchInfo in searchInfos)
                    {
                        Log.Trace($"Sending bonjour announcement packet for {searchInfo.ValidDeviceType}");
                        await SendAnnouncementAsync(udpClient, searchInfo.BonjourSearchPacket.ToArray());
                    }

                    // Uses cts.Token so a cancel cuts the 6000 ms wait short instead of holding
                    // the search open.
                    await Task.Delay(AnnouncementDelay, cts.Token);
                }
            }
            catch (OperationCanceledException)
            {
                Log.Info("Search canceled while sending packets.");
            }
            catch (SocketException exception)
            {
                Log.Warn("Announcement requests failed {0}.", exception);
            }
            catch (ObjectDisposedException)
            {
                Log.Info("Announcement closed.");
            }
            catch (NullReferenceException)
            {
                Log.Info("Announcement closed.");
            }
            finally
            {
                // Runs on every exit path, including exceptions that are not caught above, so a
                // failed send also stops receiving and processing.
                cts.Cancel();
            }
        }

        /// <summary>
        /// Invoked from the token registration, when the client may already be closed or closing.
        /// Errors are logged at debug level and not rethrown, because throwing from a cancellation
        /// callback would surface in the Cancel call.
        /// </summary>
        private static void CloseClient(UdpClient udpClient)
        {
            try
            {
                udpClient.Close();
            }
            catch (SocketException exception)
            {
                Log.Debug("Problems when closing udp client, may occur normally {0}", exception);
            }
            catch (NullReferenceException)
            {
                Log.Debug("Problems when closing udp client, may occur normally");
            }
            catch (ObjectDisposedException)
            {
                Log.Debug("Exception when closing udp client, may occur normally");
            }
        }

        /// <summary>
        /// Creates an UDP client for a specified network interface. Throws an exception if it fails.
        /// </summary>
        private static UdpClient CreateUdpClient(IPAddress networkInterfaceAddress, int port)
        {
            // Ownership pattern: the local is set to null just before returning, so the finally
            // block closes the client only when setup failed after construction. The original
            // exception still propagates to the caller.
            UdpClient udpClient = null;
            try
            {
                // Binding to the interface's own address ties sending and receiving to that
                // interface.
                udpClient = new UdpClient(new IPEndPoint(networkInterfaceAddress, port));
                udpClient.Client.ReceiveBufferSize = ReceiveBufferSize;
                udpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                // Sets the multicast TTL to 64, the hop limit for the search packets this socket
                // sends.
                udpClient.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastTimeToLive, SocketTimeToLive);
                // Only a socket on the mDNS port joins the group; SearchAsync passes 0, so this
                // branch is skipped there.
                if (port == BonjourPortPassiveSearch)
                {
                    udpClient.JoinMulticastGroup(BonjourMulticastAddress, networkInterfaceAddress);
                }

                UdpClient returnClient = udpClient;
                udpClient = null;
                return returnClient;
            }
            finally
            {
                if (udpClient != null)
                {
                    try
                    {
                        udpClient.Close();
                    }
                    catch (SocketException exception)
                    {
                        Log.Warn("Socket exception when closing the UDP client: {0}", exception);
                    }
                    catch (ObjectDisposedException exception)
                    {
                        Log.Warn("Socket exception when disposing the UDP client: {0}", exception);
                    }
                    catch (NullReferenceException exception)
                    {
                        Log.Warn("Null reference exception when closing the UDP client: {0}", exception);
                    }
                }
            }
        }

        private static async Task SendAnnouncementAsync(UdpClient udpClient, byte[] packet)
        {
            await Task<int>.Factory.FromAsync(
                udpClient.BeginSend,
                udpClient.EndSend,
                packet,
                packet.Length,
                AnnounceEndPoint,
                null);
        }

        /// <summary>
        /// Monitors the IP-port given by the UdpClient and groups packets that are received.
        /// </summary>
        /// <param name="udpClient">
        /// The UDP Client to monitor.
        /// </param>
        /// <param name="networkInterfaceAddress">
        /// The interface for which this processing should be done
        /// </param>
        private static void ReceiveAnnouncements(
            UdpClient udpClient,
            IPAddress networkInterfaceAddress,
            BlockingCollection<byte[]> packetsToProcess,
            CancellationTokenSource cts)
        {
            Log.Debug("Receive announcements started");
            IPEndPoint sender = null;
            try
            {
                while (!cts.IsCancellationRequested)
                {
                    // A fresh endpoint each time, because Receive overwrites it with the sender's
                    // address, which is then logged.
                    sender = new IPEndPoint(IPAddress.Any, 0);
                    // Blocks until a datagram arrives. Closing the client from CloseClient makes
                    // it throw, which is the normal way this loop ends.
                    byte[] packet = udpClient.Receive(ref sender);
                    Log.Trace("Bonjour packet received from {0}", sender);
                    // Passing the token lets a blocked Add give up with OperationCanceledException
                    // once the search is cancelled.
                    packetsToProcess.Add(packet, cts.Token);
                    Log.Trace($"Packet added for processing: {sender}");
                }
            }
            catch (ObjectDisposedException)
            {
                Log.Debug("Socket was closed");
            }
            catch (OperationCanceledException)
            {
                Log.Debug("Collection was canceled");
            }
            catch (NullReferenceException)
            {
                Log.Debug("Socket was closed");
            }
            catch (InvalidOperationException exception)
            {
                Log.Warn("Retrieving data from socket failed: {0}", exception);
            }
            catch (SocketException exception)
            {
                // Interrupted and Shutdown are the codes expected when the socket is closed under
                // a pending Receive, so they count as a normal stop. Other codes are logged as
                // warnings with the last sender seen.
                if (exception.SocketErrorCode == SocketError.Interrupted || exception.SocketErrorCode == SocketError.Shutdown)
                {
                    Log.Debug("Socket was closed");
                }
                else
                {
                    Log.Warn("Retrieving data from socket failed on interface {0}, sender {1}, {2}", networkInterfaceAddress, sender, exception);
                }
            }
            finally
            {
                try
                {
                    // Marks the end of input so the processor's loop can finish.
                    // ObjectDisposedException is caught in case the collection has already been
                    // disposed.
                    packetsToProcess.CompleteAdding();
                }
                catch (ObjectDisposedException)
                {
                    Log.Debug("Collection was closed");
                }

                cts.Cancel();
            }

            Log.Debug("Receive announcements completed");
        }

        /// <summary>
        /// Processes incoming data from a device and builds messages.
        /// </summary>
        private void ProcessData(
            IPAddress networkInterfaceAddress,
            BlockingCollection<byte[]> packetsToProcess,
            Action<DiscoveredDevice> progress,
            IReadOnlyCollection<DeviceType> deviceTypes,
            CancellationTokenSource cts)
        {
            Log.Trace("Process data started");
            try
            {
                // IsCompleted becomes true only after CompleteAdding has been called and the queue
                // is empty.
                while (!packetsToProcess.IsCompleted)
                {
                    // Take throws InvalidOperationException when adding completes while it waits,
                    // and OperationCanceledException when cts is cancelled. Both end the loop
                    // through the handlers below.
                    byte[] packet = packetsToProcess.Take(cts.Token);
                    DiscoveredDevice parsedDevice = TryParseBonjourPacket(networkInterfaceAddress, packet, deviceTypes);
                    if (parsedDevice != null)
                    {
                        // The callback runs on the processing task, so callers receive devices off
                        // their own thread, one at a time, in arrival order.
                        progress(parsedDevice);
                    }
                }
            }
            catch (InvalidOperationException)
            {
                Log.Trace("No more data to process");
            }
            catch (OperationCanceledException)
            {
                Log.Debug("Collection was canceled");
            }
            finally
            {
                cts.Cancel();
            }

            Log.Trace("Process data completed");
        }

        private DiscoveredDevice TryParseBonjourPacket(IPAddress networkInterface, byte[] packet, IReadOnlyCollection<DeviceType> deviceTypes)
        {
            try
            {
                // A null result means the packet did not describe a device of any searched type
                // and is dropped quietly.
                BonjourDevice parsedDevice = parser.Parse(packet, searchInfos);
                if (parsedDevice != null)
                {
                    DiscoveredDevice discoveredDevice =
                        GetDiscoveredDevice(
                            new DiscoveredBonjourDevice(
                                parsedDevice.HostAddress,
                                (global::Common.SerialNumber)parsedDevice.Identifier,
                                parsedDevice.Name,
                                networkInterface,
                                parsedDevice.DeviceType,
                                parsedDevice.Ipv4LinkLocalAddress,
                                parsedDevice.Ipv6LinkLocalAddress));

                    // The mediator hears about every parsed device, including types the caller did
                    // not ask for in this search.
                    discoveryMediator.OnDiscoveredBonjourDevice(discoveredDevice);

                    // Only this check applies the caller's filter; other types are logged and
                    // yield null.
                    if (deviceTypes.Contains(parsedDevice.DeviceType))
                    {
                        Log.Trace($"Adding device found with bonjour: {discoveredDevice}");
                        return discoveredDevice;
                    }

                    Log.Trace($"Ignoring device found with bonjour: {discoveredDevice}");
                }
            }
            catch (FormatException exception)
            {
                // Malformed packets are only traced, so one bad reply does not stop processing of
                // the rest.
                Log.Trace("Failed to parse bonjour packet. {0}", exception);
            }

            return null;
        }

        /// <summary>
        /// Chooses which endpoint to report. The IPv4 address is used by default and the link-local
        /// endpoint only when IPv4 is null. When both exist, the link-local one wins if the helper
        /// reports the local interface address as link-local.
        /// </summary>
        private static DiscoveredDevice GetDiscoveredDevice(DiscoveredBonjourDevice device)
        {
            IPEndPoint discoveredEndpoint = device.Ipv4Address;
            if (discoveredEndpoint == null)
            {
                discoveredEndpoint = device.LinkLocal;
            }
            else if (device.LinkLocal != null &&
                     LinkLocalIdentifier.IsAddressLinkLocal(device.InterfaceAddress.ToString()))
            {
                discoveredEndpoint = device.LinkLocal;
            }

            string ipv6LinkLocalAddress = device.Ipv6LinkLocal?.Address?.ToString();
            // The port cast to uint cannot lose data, because an IPEndPoint port lies between 0
            // and 65535. The IPv6 link-local address is passed as a string, or null when absent.
            return new DiscoveredDevice((string)device.SerialNumber, discoveredEndpoint.Address.ToString(), (uint)discoveredEndpoint.Port, device.Name, device.ServiceType, ipv6LinkLocalAddress);
        }
    }
}
