/*
 * Runs SSDP discovery as a producer-consumer pipeline and reports each found device once through a
 * callback. For every local IPv4 address a search agent runs with SafeAddPacket as its callback.
 * That callback parses responses and queues those with a usable location and device id, once per
 * host and id. A single consumer downloads each queued device's description and checks its name
 * against the announced USN. It then reports the device at once, or holds it when its address is
 * link-local or differs from the sender. When consuming stops, held devices not yet reported are
 * reported too.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Collections.Immutable;
using System.Threading;
using Telvonex.Core.Contracts;
using Common.Net;
using Telvonex.Core.Logging;

namespace CameraCompanion.SetupWizard.Discovery.Private.SimpleServiceDiscovery.Private
{
    internal class SsdpService : ISsdpService
    {
        private const string UsnNameSeparator = "::";

        private readonly ISearchAgent searchAgent;
        private readonly ISsdpDeviceFactory ssdpDeviceFactory;
        private readonly ISsdpPacketParser ssdpPacketParser;
        private readonly IImmutableList<ISsdpSearchInfo> searchInfos;
        private readonly IIPAddressHelper ipAddressHelper;

        public SsdpService(IIPAddressHelper ipAddressHelper, ISearchAgent searchAgent, 
            ISsdpDeviceFactory ssdpDeviceFactory, ISsdpPacketParser ssdpPacketParser, IEnumerable<ISsdpSearchInfo> searchInfos)
        {
            this.searchAgent = searchAgent;
            this.ssdpDeviceFactory = ssdpDeviceFactory;
            this.ssdpPacketParser = ssdpPacketParser;
            this.searchInfos = searchInfos.ToImmutableArray();
            this.ipAddressHelper = ipAddressHelper;
        }

        /// <summary>
        /// Requires a progress callback and at least one device type. Cancellation, SsdpException
        /// and ObjectDisposedException are logged and swallowed, so the method then completes
        /// normally. The queue is disposed only after every search and consumer task has finished.
        /// </summary>
        public async Task SearchAsync(Action<DiscoveredDevice> progress, IImmutableList<DeviceType> deviceTypes, CancellationToken ct)
        {
            Parameter.RequiresNotNull(progress);
            Parameter.Requires(deviceTypes.Any());
            
            Log.Info("SSDP discovery started");

            try
            {
                using (var packetsToProcess = new BlockingCollection<(SsdpPacket, IPEndPoint)>())
                {
                    await InnerSearchAsync(progress, deviceTypes, packetsToProcess, ct);
                }
            }
            catch (ObjectDisposedException e)
            {
                Log.Info("Unexpected ObjectDisposedException during SSDP discovery: {0}", e);
            }
            catch (SsdpException e)
            {
                Log.Info("SSDP search error: {0}", e);
            }
            catch (OperationCanceledException)
            {
                Log.Info("SSDP discovery cancelled");
            }

            Log.Info("SSDP discovery completed");
        }

        /// <summary>
        /// Starts one search agent per local IPv4 address, all feeding the same queue, plus one
        /// consumer. The returned task completes when all of them have; with no local address only
        /// the consumer runs.
        /// </summary>
        private Task InnerSearchAsync(Action<DiscoveredDevice> progress, IImmutableList<DeviceType> deviceTypes, 
            BlockingCollection<(SsdpPacket, IPEndPoint)> packetsToProcess, CancellationToken ct)
        {
            var processParameters = new ProcessSsdpPacketParameters(packetsToProcess, progress);

            var tasks = ipAddressHelper.LocalIpv4Addresses
                .Select(ipAddress => searchAgent.SearchAsync(ipAddress, packet => SafeAddPacket(processParameters, packet, ct), deviceTypes, ct))
                .ToList();

            tasks.Add(ConsumePacketsAsync(processParameters, ct));

            return Task.WhenAll(tasks);
        }

        /// <summary>
        /// Runs from the search agents' callbacks, possibly several at once. It drops responses
        /// once the queue is closed or cancellation is requested, and it skips responses the parser
        /// returns null for.
        /// </summary>
        private void SafeAddPacket(ProcessSsdpPacketParameters processParameters, UdpResponse udpResponse, CancellationToken ct)
        {
            try
            {
                if (processParameters.Packets.IsAddingCompleted || ct.IsCancellationRequested)
                {
                    return;
                }

                SsdpPacket ssdpPacket = ssdpPacketParser.ParseSearchResponsePacket(udpResponse.GetData());

                if (ssdpPacket != null)
                {
                    processParameters.TryEnqueuePacket(ssdpPacket, udpResponse.Sender, ct);
                }
            }
            catch (OperationCanceledException)
            {
                Log.Debug("SSDP discovery cancelled while adding packet to collection");
                // Closing the queue makes other producers stop at the IsAddingCompleted check and
                // lets the consumer loop end once the queue is drained.
                processParameters.Packets.CompleteAdding();
            }
            catch (InvalidOperationException)
            {
                // Collection closed by other producer.
                Log.Debug("Packet collection closed by other producer while adding packet to collection");
            }
        }


        /// <summary>
        /// The only consumer. Each packet is processed and awaited before the next is taken, so
        /// reporting, the reported-device sets and Tasks are used from one flow at a time without a
        /// lock. The loop ends on cancellation, or when the queue is completed and empty.
        /// </summary>
        private async Task ConsumePacketsAsync(ProcessSsdpPacketParameters processParameters, CancellationToken ct)
        {
            Log.Trace("SSDP packets processor started");

            try
            {
                while (!processParameters.Packets.IsCompleted && !ct.IsCancellationRequested)
                {
                    (SsdpPacket ssdpPacket, IPEndPoint senderEndpoint) = processParameters.Packets.Take(ct);
                    await ProcessPacketAsync(processParameters, ssdpPacket, senderEndpoint, ct);
                }
            }
            catch (OperationCanceledException)
            {
                Log.Debug("SSDP discovery cancelled while taking packet from collection");
            }
            catch (InvalidOperationException)
            {
                // Collection closed by producer.
                Log.Debug("Packet collection closed by producer");
            }
            
            Log.Info("Waiting for all process tasks");
            try
            {
                // Report callbacks started through Task.Run are awaited so none is still running
                // when leftovers are reported.
                await Task.WhenAll(processParameters.Tasks);
            }
            catch (OperationCanceledException)
            {
                Log.Debug("SSDP discovery cancelled before all report tasks started");
            }

            // Assume all parallel threads have terminated, since packet queue have been completed.
            IEnumerable<DiscoveredSsdpDevice> leftoverDevices = processParameters.DevicesOnHold.Values;
            if (leftoverDevices.Any())
            {
                Log.Info("Processing left-over devices");
                // Counting existing tasks first means only the leftover reports are awaited: with
                // 3 earlier tasks and 2 leftovers, Skip(3) awaits just the 2 new ones.
                int leftoverTaskStart = processParameters.Tasks.Count;
                // A default token keeps the leftover report tasks from being cancelled even when
                // discovery itself was cancelled.
                ReportDevices(processParameters, leftoverDevices, ct: default);
                await Task.WhenAll(processParameters.Tasks.Skip(leftoverTaskStart));
                Log.Info("Left-over devices reported");
            }
        }

        /// <summary>
        /// LOCATION exists here because TryEnqueuePacket read it before queuing. The device is kept
        /// only if the id taken from the USN equals, case-sensitively, the unique device name in
        /// the downloaded description. Failed downloads arrive as SsdpException and just drop the
        /// packet.
        /// </summary>
        private async Task ProcessPacketAsync(ProcessSsdpPacketParameters processParameters, SsdpPacket ssdpPacket, IPEndPoint sender, 
            CancellationToken ct)
        {
            try
            {
                DiscoveredSsdpDevice device = await ssdpDeviceFactory.GetSsdpDeviceAsync(ssdpPacket["LOCATION"], ct);

                if (!TryGetDeviceId(ssdpPacket, out string deviceId))
                {
                    Log.Warn("Could not retrieve device id.");
                    return;
                }

                if (!string.Equals(deviceId, device.UniqueDeviceName, StringComparison.Ordinal))
                {
                    Log.Info("Ignoring SSDP announcement, device name mismatch for device at {0}: {1} <=> {2}", ssdpPacket["LOCATION"], deviceId, device.UniqueDeviceName);
                    return;
                }

                HandleDevice(processParameters, device, sender, ct);
            }
            catch (SsdpException e)
            {
                Log.Trace("Downloading from {0}: {1}", ssdpPacket["LOCATION"], e.Message);
            }

        }

        private void ReportDevices(ProcessSsdpPacketParameters processParameters, IEnumerable<DiscoveredSsdpDevice> devices, CancellationToken ct)
        {
            foreach (DiscoveredSsdpDevice device in devices)
            {
                // Skips a device that matches an earlier report by address or by unique device
                // name, so neither key is ever reported twice.
                if (!processParameters.TryAddReportedDevice(device))
                {
                    continue;
                }

                Log.Trace("Found device with SSDP: {0} - {1}", device.Address, device.SerialNumber);

                // Falls back to the description address when the device's own address isn't an
                // absolute URI, so host and port still come from a valid URI.
                if (!Uri.TryCreate(device.Address, UriKind.Absolute, out Uri deviceUri))
                {
                    Log.Warn("Failed to parse address: {0} of reported device: {1} instead using {2}", device.Address, device.Name, device.DeviceDescriptionAddress);
                    deviceUri = device.DeviceDescriptionAddress;
                }
                var validDeviceType =
                    (searchInfos.FirstOrDefault(x => x.Service == device.ServiceType)?.ValidDeviceType ?? 0);

                var reportDevice = new DiscoveredDevice(device.SerialNumber, deviceUri.Host, (uint)deviceUri.Port, device.Name,
                    deviceType: validDeviceType); 

                // The callback runs on the thread pool, and its task is kept in Tasks so
                // ConsumePacketsAsync can await it.
                processParameters.Tasks.Add(Task.Run(() => processParameters.Report(reportDevice), ct));
            }
        }

        /// <summary>
        /// Held devices are keyed by unique device name, and TryAdd keeps the first one held. A
        /// later announcement of the same device from a non-link-local address whose host matches
        /// its sender removes the held entry and reports the device at once. Otherwise the device
        /// waits for the leftover pass in ConsumePacketsAsync.
        /// </summary>
        private void HandleDevice(ProcessSsdpPacketParameters processParameters, DiscoveredSsdpDevice device, IPEndPoint senderEndPoint, 
            CancellationToken ct)
        {
            if (processParameters.IsReportedDevice(device))
            {
                return;
            }

            if (LinkLocalIdentifier.IsAddressLinkLocal(device.DeviceDescriptionAddress.Host) || HasHostMismatch(device, senderEndPoint))
            {
                processParameters.DevicesOnHold.TryAdd(device.UniqueDeviceName, device);
            }
            else
            {
                processParameters.DevicesOnHold.TryRemove(device.UniqueDeviceName, out DiscoveredSsdpDevice _);
                ReportDevices(processParameters, new[] { device }, ct);
            }
        }

        /// <summary>
        /// Compares the description URI host with the sender's IP text, ignoring case, so a
        /// description hosted on a name or on another address counts as a mismatch.
        /// </summary>
        private static bool HasHostMismatch(DiscoveredSsdpDevice device, IPEndPoint senderEndPoint)
        {
            return !string.Equals(device.DeviceDescriptionAddress.Host, senderEndPoint.Address.ToString(), 
                StringComparison.OrdinalIgnoreCase);
        }
        
        /// <summary>
        /// Fails only when the packet has no USN. If ST, or NT when ST is absent, equals the whole
        /// USN ignoring case, the whole USN is the id. Otherwise the id is the text before the last
        /// "::": "uuid:abc::urn:x:device:cam:1" gives "uuid:abc", and a USN without "::" is used
        /// whole.
        /// </summary>
        private static bool TryGetDeviceId(SsdpPacket packet, out string deviceId)
        {
            if (!packet.TryGetValue("USN", out string usn))
            {
                deviceId = null;
                return false;
            }

            if ((packet.TryGetValue("ST", out string searchType) || packet.TryGetValue("NT", out searchType))
                && string.Compare(searchType, usn, StringComparison.OrdinalIgnoreCase) == 0)
            {
                deviceId = usn;
                return true;
            }

            int namePosition = usn.LastIndexOf(UsnNameSeparator, StringComparison.OrdinalIgnoreCase);
            deviceId = namePosition < 0 ? usn : usn.Substring(0, namePosition);
            
            return true;
        }

        /// <summary>
        /// Shared state of one search run. Only queuedDevices is reached from several producer
        /// callbacks at once, hence queueLock; the reported-device sets are used from the consumer
        /// flow alone.
        /// </summary>
        private class ProcessSsdpPacketParameters
        {
            private readonly HashSet<(string, string)> queuedDevices;
            private readonly HashSet<string> reportedDeviceHosts;
            private readonly HashSet<string> reportedDeviceNames;
            private readonly object queueLock = new object();

            public ProcessSsdpPacketParameters(BlockingCollection<(SsdpPacket, IPEndPoint)> packets, Action<DiscoveredDevice> report)
            {
                Packets = packets;
                Report = report;
                DevicesOnHold = new ConcurrentDictionary<string, DiscoveredSsdpDevice>();
                Tasks = new List<Task>();
                queuedDevices = new HashSet<(string, string)>();
                reportedDeviceHosts = new HashSet<string>();
                reportedDeviceNames = new HashSet<string>();
            }

            public BlockingCollection<(SsdpPacket, IPEndPoint)> Packets { get; }

            public Action<DiscoveredDevice> Report { get; }
            public ConcurrentDictionary<string, DiscoveredSsdpDevice> DevicesOnHold { get; }
            public IList<Task> Tasks { get; }

            /// <summary>
            /// Records both the address and the unique device name, so any later device matching
            /// either one is rejected. IsReportedDevice checks the same two sets without adding to
            /// them.
            /// </summary>
            public bool TryAddReportedDevice(DiscoveredSsdpDevice device)
            {
                if (reportedDeviceHosts.Contains(device.Address) || reportedDeviceNames.Contains(device.UniqueDeviceName))
                {
                    return false;
                }

                reportedDeviceHosts.Add(device.Address);
                reportedDeviceNames.Add(device.UniqueDeviceName);
                return true;
            }

            public bool IsReportedDevice(DiscoveredSsdpDevice device)
            {
                return reportedDeviceHosts.Contains(device.Address) || reportedDeviceNames.Contains(device.UniqueDeviceName);
            }

            /// <summary>
            /// Drops packets whose LOCATION isn't an absolute URI or whose USN yields no id. A
            /// loopback location is accepted only when it equals the sender's address. The first
            /// packet for each location host and device id is queued, and repeats are dropped.
            /// </summary>
            public void TryEnqueuePacket(SsdpPacket ssdpPacket, IPEndPoint sender, CancellationToken ct)
            {
                if (!Uri.TryCreate(ssdpPacket["LOCATION"], UriKind.Absolute, out Uri locationUri))
                {
                    Log.Warn("Invalid SSDP packet location header value: {0}", ssdpPacket["LOCATION"]);
                    return;
                }

                if (!TryGetDeviceId(ssdpPacket, out string deviceId))
                {
                    Log.Warn("Could not retrieve device id.");
                    return;
                }
                
                if (locationUri.IsLoopback && !string.Equals(locationUri.Host, sender.Address.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    Log.Debug("SSDP packet host mismatch for: {0}, sender <=> announced Uri: {1} <=> {2}", deviceId, sender.Address, locationUri.Host);
                    return;
                }

                bool shouldEnqueue;
                lock (queueLock)
                {
                    // Ignore multiple (unicast) callbacks, match host and USN identifier
                    // as we are searching on specific network interface and an eventual 
                    // unicast response might provide another device type.
                    shouldEnqueue = queuedDevices.Add((locationUri.Host, deviceId));
                }

                if (shouldEnqueue)
                {
                    Packets.Add((ssdpPacket, sender), ct);
                }
            }
        }
    }
}
