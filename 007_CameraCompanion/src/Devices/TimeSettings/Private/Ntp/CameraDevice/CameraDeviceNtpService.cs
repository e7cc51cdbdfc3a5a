/*
 * Reads and writes a camera's NTP server through three device parameters: the static server, the
 * DHCP-supplied volatile server and the flag for whether DHCP supplies it. A read fetches all
 * three in one request, checks first whether the configured default server is in effect, and only
 * when it is not looks for some other server and picks which address to report. A write sets a
 * static server, turns DHCP off and selects NTP as the sync source in one call. Both methods log
 * parameter-call failures and return a neutral result instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using static Telvonex.Vapix.Parameters.Time;
using Common.Settings;
using CameraCompanion.Wrappers.Vapix.Param;
using NTP = Telvonex.Vapix.Parameters.Time.NTP;
using CameraCompanion.Settings;

namespace CameraCompanion.Devices.TimeSettings.Private.Ntp.CameraDevice
{
    internal class CameraDeviceNtpService : ICameraDeviceNtpService
    {
        private readonly IParamClientWrapper paramClientWrapper;
        private readonly INtpServerSetting ntpServerSetting;

        /// <summary>
        /// The parameter names fetched on every read; the private helpers index the result by these
        /// same names, so a helper that needs another parameter requires it to be added here.
        /// </summary>
        private readonly List<string> ntpServerParameters;

        public CameraDeviceNtpService(IParamClientWrapper paramClientWrapper, INtpServerSetting ntpServerSetting)
        {
            this.paramClientWrapper = paramClientWrapper;
            this.ntpServerSetting = ntpServerSetting;

            ntpServerParameters = new List<string> { NTP.Server, NTP.VolatileServer, ObtainFromDHCP };
        }

        public async Task<DeviceNtpConfig> GetNtpSettingsAsync(Device device, CancellationToken ct)
        {
            NameValueCollection ntpServerResult;

            try
            {
                ntpServerResult = await paramClientWrapper.GetParametersAsync(device, ntpServerParameters, ct);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Failed to get NTP setting for {device}. {e}");
                return new DeviceNtpConfig(false, false, string.Empty);
            }

            var isDefaultNtp = CheckIsUsingDefaultNtp(ntpServerResult);
            var isUsingCustomNtp = false;
            var customNtpAddress = string.Empty;

            // Default takes precedence: when the default matches, custom stays false and the
            // address stays empty, so a default device never reports a custom address.
            if (!isDefaultNtp)
            {
                isUsingCustomNtp = CheckIsUsingCustomNtp(ntpServerResult);
                if (isUsingCustomNtp)
                {
                    customNtpAddress = GetCustomNtpAddress(ntpServerResult);
                }
            }

            Log.Info("Device {0}, is default NTP: {1}, is custom NTP: {2}, custom address: {3}", device, isDefaultNtp, isUsingCustomNtp, customNtpAddress);
            return new DeviceNtpConfig(isDefaultNtp, isUsingCustomNtp, customNtpAddress);
        }

        public async Task<bool> SetNtpServerAsync(Device device, string address, CancellationToken ct)
        {
            // Turning ObtainFromDHCP off makes the static server the one the read side reports
            // through GetCustomNtpAddress.
            var ntpServerParams = new NameValueCollection
            {
                {NTP.Server, address},
                {ObtainFromDHCP, "no"},
                {SyncSource, "NTP"}
            };

            try
            {
                Log.Info($"Setting NTP address for device {device.SerialNumber} to {address}.");
                await paramClientWrapper.SetParametersAsync(device, ntpServerParams, ct);
                return true;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Failed to update NTP setting on: {device}. {e}.");
                return false;
            }
        }

        private static string GetCustomNtpAddress(NameValueCollection ntpServerResult)
        {
            // With DHCP on and a server supplied by DHCP, that server is the one in effect, so it is
            // reported instead of the static one.
            if (ntpServerResult[ObtainFromDHCP] == "yes" && !string.IsNullOrEmpty(ntpServerResult[NTP.VolatileServer]) && ntpServerResult[NTP.VolatileServer] != "0.0.0.0")
            {
                return ntpServerResult[NTP.VolatileServer];
            }

            return ntpServerResult[NTP.Server];
        }

        private static bool CheckIsUsingCustomNtp(NameValueCollection ntpServerResult)
        {
            // if use volatile server, check volatile value
            if (ntpServerResult[ObtainFromDHCP] == "yes" && !string.IsNullOrEmpty(ntpServerResult[NTP.VolatileServer]) && ntpServerResult[NTP.VolatileServer] != "0.0.0.0")
            {
                return true;
            }

            //if use static server, check static server value
            if (!string.IsNullOrEmpty(ntpServerResult[NTP.Server]) && ntpServerResult[NTP.Server] != "0.0.0.0")
            {
                // The static branch ignores the DHCP flag, so with ObtainFromDHCP yes, an empty
                // volatile server and a static server B, the result is true and
                // GetCustomNtpAddress then returns B.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, this reads as static equals default, or DHCP
        /// on and volatile equals default; a static match therefore counts even when DHCP is on and
        /// the volatile server differs.
        /// </summary>
        private bool CheckIsUsingDefaultNtp(NameValueCollection ntpServerResult)
        {
            return ntpServerResult[NTP.Server] == ntpServerSetting.Value || ntpServerResult[ObtainFromDHCP] == "yes" && ntpServerResult[NTP.VolatileServer] == ntpServerSetting.Value;
        }
    }
}
