/*
 * Asks an NTP server for the current time over UDP and returns it as local time, or null when it
 * cannot. The host name is resolved to its first DNS address. The request bytes from the NTP data
 * service are sent to port 123, and the reply is read back into the same buffer. That service then
 * extracts a millisecond count, which is added to the 1900 epoch. The blocking socket work runs on
 * a thread-pool thread through Task.Run.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CameraCompanion.Devices.TimeSettings.Private.Ntp;
using Common.Net;

namespace CameraCompanion.Devices.TimeSettings.Private.Ntp.Server
{
    internal class NtpServerTimeRetriever : INtpServerTimeRetriever
    {
        private const int NtpUdpPortNumber = 123;
        /// <summary>
        /// Both timeouts are in milliseconds (three seconds each) and are set on the socket after
        /// Connect and before any traffic.
        /// </summary>
        private const int ReceiveTimeout = 3000;
        private const int SendTimeout = 3000;

        private readonly IUdpSocketWrapperFactory udpSocketWrapperFactory;
        private readonly INtpDataService ntpDataService;

        /// <summary>
        /// NTP counts time from the start of 1900 UTC, so the extracted milliseconds are an offset
        /// from this instant.
        /// </summary>
        private readonly DateTime zeroDateTime = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public NtpServerTimeRetriever(IUdpSocketWrapperFactory udpSocketWrapperFactory, INtpDataService ntpDataService)
        {
            this.udpSocketWrapperFactory = udpSocketWrapperFactory;
            this.ntpDataService = ntpDataService;
        }

        public async Task<DateTime?> TryGetNtpTimeAsync(string ntpAddress)
        {
            Parameter.RequiresNotNullOrWhiteSpace(ntpAddress);

            return await Task.Run<DateTime?>(() =>
            {
                var ntpData = ntpDataService.CreateNtpData();
                var ipAddress = GetIpAddress(ntpAddress);

                // GetIpAddress returns IPAddress.None both for a DNS failure and for an empty
                // result.
                if (Equals(ipAddress, IPAddress.None))
                {
                    Log.Info($"Could not resolve ip number for {ntpAddress}.");
                    return null;
                }

                if (IsInvalidAddressFamily(ipAddress))
                {
                    Log.Info($"Unable to retrieve NTP time, {ntpAddress} has invalid address family.");
                    return null;
                }

                using (var udpClient = udpSocketWrapperFactory.Create(ipAddress.AddressFamily))
                {
                    try
                    {
                        Log.Info($"Connecting to NTP server {ntpAddress}.");
                        udpClient.Connect(ipAddress, NtpUdpPortNumber);
                        udpClient.ReceiveTimeout = ReceiveTimeout;
                        udpClient.SendTimeout = SendTimeout;
                        udpClient.Send(ntpData);
                        // Receive overwrites the request buffer with the reply, which is why
                        // ntpData is read after the using block.
                        udpClient.Receive(ntpData);
                        udpClient.Close();
                    }
                    catch (SocketException e)
                    {
                        // Only socket errors become null; any other exception faults the returned
                        // task.
                        Log.Warn($"Could not establish a connection to NTP server {ntpAddress}. {e.Message}");
                        return null;
                    }
                }

                var milliseconds = ntpDataService.ExtractMilliseconds(ntpData);
                // A zero count is taken as an empty reply rather than as the epoch itself.
                if (milliseconds == 0)
                {
                    Log.Warn($"The NTP server {ntpAddress} returned no date and time.");
                    return null;
                }
                                
                // For example, 86,400,000 milliseconds gives 1900-01-02 00:00 UTC; the log shows
                // UTC and the return value is converted to the machine's local time.
                var convertedMilliseconds = zeroDateTime.AddMilliseconds(milliseconds);
                Log.Info($"The NTP server {ntpAddress} returned time {convertedMilliseconds} (UTC).");
                return convertedMilliseconds.ToLocalTime();
            });
        }

        private static bool IsInvalidAddressFamily(IPAddress ipAddress)
        {
            return ipAddress.AddressFamily != AddressFamily.InterNetwork && ipAddress.AddressFamily != AddressFamily.InterNetworkV6;       
        }

        private static IPAddress GetIpAddress(string address)
        {
            IPAddress[] ipAddresses = null;

            try
            {
                ipAddresses = Dns.GetHostAddresses(address);
            }
            catch (SocketException e)
            {
                Log.Warn($"Invalid host name: {e.Message}");
            }

            if (ipAddresses == null || !ipAddresses.Any())
            {
                return IPAddress.None;
            }

            // When DNS returns several addresses, only the first is tried; an IP literal resolves
            // to itself.
            return ipAddresses.First();
        }
    }
}
