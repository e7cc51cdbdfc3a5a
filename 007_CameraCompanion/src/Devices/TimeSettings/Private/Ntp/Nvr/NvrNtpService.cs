/*
 * Sets and reads the NTP server of a recorder device, choosing per call between two device
 * interfaces. When the device reports the "ntp" API, the NTP client wrapper is used with a static
 * server list; otherwise the recorder-specific wrapper is used, which takes and returns one
 * address. Reads reduce the device's answer to one address and classify it against the configured
 * default server. Both methods catch non-fatal failures, log them and return false or an empty
 * config instead of throwing.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix.Ntp;
using CameraCompanion.Common.Delay;
using Common.Settings;
using CameraCompanion.Devices.Api;
using CameraCompanion.Wrappers.Vapix.Nvr.Ntp;
using NtpClientWrapper = CameraCompanion.Devices.TimeSettings.Private.Ntp.Wrappers.INtpClientWrapper;
using CameraCompanion.Settings;

namespace CameraCompanion.Devices.TimeSettings.Private.Ntp.Nvr
{
    internal class NvrNtpService : INvrNtpService
    {
        private readonly IApiService apiService;
        private readonly INvrNtpClientWrapper nvrNtpClientWrapper;
        private readonly NtpClientWrapper ntpClientWrapper;
        private readonly INtpServerSetting ntpServerSetting;
        private readonly IDelayService delayService;

        /// <summary>
        /// Pause taken after a successful write on either interface path, so each successful set
        /// waits this long before returning true.
        /// </summary>
        private readonly TimeSpan postTimeDelay = TimeSpan.FromSeconds(5);

        public NvrNtpService(IApiService apiService, INvrNtpClientWrapper nvrNtpClientWrapper, NtpClientWrapper ntpClientWrapper, INtpServerSetting ntpServerSetting, IDelayService delayService)
        {
            this.apiService = apiService;
            this.nvrNtpClientWrapper = nvrNtpClientWrapper;
            this.ntpClientWrapper = ntpClientWrapper;
            this.ntpServerSetting = ntpServerSetting;
            this.delayService = delayService;
        }

        public async Task<bool> SetNtpServerAsync(Device device, string ntpAddress, CancellationToken ct)
        {
            // These checks sit outside the try, so anything they throw reaches the caller instead
            // of becoming a false result.
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(ntpAddress);

            try
            {
                var apiAvailable = await apiService.IsApiAvailableAsync(device, "ntp", ct).ConfigureAwait(false);
                if (apiAvailable)
                {
                    // Turns the client on, sets the source to static and passes a list holding
                    // just ntpAddress as the static servers.
                    await ntpClientWrapper.SetNtpClientConfigurationAsync(device, enabled: true, serversSource: NtpServersSource.Static, staticServers: ImmutableArray.Create(ntpAddress), ct);
                }
                else
                {
                    await nvrNtpClientWrapper.SetNtpServerAsync(device, ntpAddress, ct);
                }

                await delayService.WaitAsync(postTimeDelay, ct);
                return true;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Failed to set NTP server on {device}. {e}.");
                return false;
            }
        }

        public async Task<DeviceNtpConfig> GetNtpConfigurationAsync(Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            try
            {
                string serverAddress;

                // Availability is checked on each call rather than remembered, so reads and writes
                // follow whichever interface the device reports at that moment.
                var apiAvailable = await apiService.IsApiAvailableAsync(device, "ntp", ct).ConfigureAwait(false);
                if (apiAvailable)
                {
                    var ntpClientInfo = await ntpClientWrapper.GetNtpInfoAsync(device, ct);
                    // On this path the result is the default address when it is in use, otherwise
                    // the first server of the active source, or null when there is none.
                    serverAddress = TryGetNtpServerInUse(ntpClientInfo);
                }
                else
                {
                    serverAddress = await nvrNtpClientWrapper.GetNtpServerAsync(device, ct);
                }

                // A null or blank address gives custom false, and default needs an exact string
                // match with the setting; with default A and a device returning B the result is
                // (false, true, B). A disabled client puts a null address in the config, unlike
                // the empty string from the failure path.
                return new DeviceNtpConfig(IsUsingDefaultNtpServer(serverAddress), IsUsingCustomNtpServer(serverAddress), serverAddress);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Failed to get NTP setting for {device}. {e}");
                return new DeviceNtpConfig(false, false, string.Empty);
            }
        }

        /// <summary>
        /// Returns null when the NTP client is disabled. Otherwise returns the configured default
        /// if it appears among the servers of the active source, static or advertised, or else the
        /// first server of that source.
        /// </summary>
        private string TryGetNtpServerInUse(NtpClientInfo ntpClientInfo)
        {
            if (!ntpClientInfo.Enabled)
            {
                return null;
            }

            string ntpServerInUse;

            if (ntpClientInfo.ServersSource == NtpServersSource.Static)
            {
                // The default wins over list order: static servers [B, A] with default A give A,
                // [B, C] give B, and an empty list gives null.
                ntpServerInUse = ntpClientInfo.StaticServers.FirstOrDefault(server => server == ntpServerSetting.Value) ?? ntpClientInfo.StaticServers.FirstOrDefault();
            }
            else
            {
                // Every source other than static is resolved from the advertised list, with the
                // same preference for the default.
                ntpServerInUse = ntpClientInfo.AdvertisedServers.FirstOrDefault(server => server == ntpServerSetting.Value) ?? ntpClientInfo.AdvertisedServers.FirstOrDefault();
            }

            return ntpServerInUse;
        }

        private bool IsUsingCustomNtpServer(string ntpAddress)
        {
            return !string.IsNullOrWhiteSpace(ntpAddress) && !IsUsingDefaultNtpServer(ntpAddress);
        }

        private bool IsUsingDefaultNtpServer(string ntpAddress)
        {
            return ntpAddress == ntpServerSetting.Value;
        }
    }
}
