/*
 * Sets the time zone and NTP server on an NVR during installation. SetDateTimeAsync starts both
 * jobs at once and reports success only if both report true. The time zone is kept when the NVR's
 * current value passes HasCorrectId, and otherwise it is written from the host zone with the same
 * DST rule the camera installation uses. The NTP server is kept when the NVR's current address is
 * valid. Otherwise the NVR clock is set from the configured NTP server's time, or from local host
 * time when that is unavailable, and then the configured server is written.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CameraCompanion.Configuration;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Devices.TimeSettings.Private.Ntp;
using CameraCompanion.Devices.TimeSettings.Private.Ntp.Nvr;
using CameraCompanion.Devices.TimeSettings.Private.Ntp.Server;
using Common.OS;
using Common.System;
using CameraCompanion.Settings;

namespace CameraCompanion.Devices.TimeSettings.Private.Installation
{
    internal class NvrTimeInstallation : INvrTimeInstallation
    {
        private readonly INvrNtpService nvrNtpService;
        private readonly ITimeSource timeSource;
        private readonly ITimeSettingsRegistryReader timeSettingsRegistryReader;
        private readonly IPosixTimeConverter posixTimeConverter;
        private readonly INtpValidator ntpValidator;
        private readonly INtpServerSetting ntpServerSetting;
        private readonly INtpServerTimeRetriever ntpServerTimeRetriever;
        private readonly IDateTimeService dateTimeService;

        /// <summary>
        /// Reads and writes the NVR time zone, choosing the API the device supports.
        /// </summary>
        private readonly INvrTimeZoneAndDayLightService nvrTimeZoneAndDayLightService;

        public NvrTimeInstallation(INvrNtpService nvrNtpService,
                                   ITimeSource timeSource,
                                   ITimeSettingsRegistryReader timeSettingsRegistryReader,
                                   IPosixTimeConverter posixTimeConverter,
                                   INtpValidator ntpValidator,
                                   INtpServerSetting ntpServerSetting,
                                   INtpServerTimeRetriever ntpServerTimeRetriever,
                                   IDateTimeService dateTimeService,
                                   INvrTimeZoneAndDayLightService nvrTimeZoneAndDayLightService)
        {
            this.nvrNtpService = nvrNtpService;
            this.timeSource = timeSource;
            this.timeSettingsRegistryReader = timeSettingsRegistryReader;
            this.posixTimeConverter = posixTimeConverter;
            this.ntpValidator = ntpValidator;
            this.ntpServerSetting = ntpServerSetting;
            this.ntpServerTimeRetriever = ntpServerTimeRetriever;
            this.dateTimeService = dateTimeService;
            this.nvrTimeZoneAndDayLightService = nvrTimeZoneAndDayLightService;
        }

        /// <summary>
        /// Returns false if either job returns false; an exception in either job is rethrown from
        /// the awaited Task.WhenAll.
        /// </summary>
        public async Task<bool> SetDateTimeAsync(Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            using (Log.CreateDisposableContext(null))
            {
                Log.Info($"Setting date time on {device}.");

                // Both tasks start before the await, so the time zone and NTP requests run
                // concurrently on the same device.
                var tasks = new[] { this.InstallTimeZoneAsync(device, ct), this.ConfigureNtpServerAsync(device, ct) };

                var results = await Task.WhenAll(tasks);

                return results.All(r => r == true);
            }
        }

        private async Task<bool> InstallTimeZoneAsync(Device device, CancellationToken ct)
        {
            var timeZoneResponse = await this.nvrTimeZoneAndDayLightService.GetTimeZoneAsync(device, ct);
            // A failed read and a value with the wrong id both lead to writing the time zone.
            if (timeZoneResponse.TryGetResult(out var deviceTimeZone) && this.posixTimeConverter.HasCorrectId(deviceTimeZone))
            {            
                Log.Info($"NVR: Time zone for {device} already set, no changes.");
                return true;
            }

            Log.Info($"NVR: Time zone will be set for {device}");
            return await this.SetTimeZoneAndDstAsync(device, ct);
        }

        /// <summary>
        /// Returns true without changes when the current address is valid; otherwise it returns
        /// true only if both the date write and the NTP write succeed.
        /// </summary>
        private async Task<bool> ConfigureNtpServerAsync(Device device, CancellationToken ct)
        {
            var deviceNtpConfig = await this.nvrNtpService.GetNtpConfigurationAsync(device, ct);

            Log.Debug($"Current NTP server: {deviceNtpConfig.CustomNtpAddress}.");
            if (this.ntpValidator.IsNtpServerValid(deviceNtpConfig.CustomNtpAddress))
            {
                Log.Info($"NVR {device} already uses Ntp server: {deviceNtpConfig.CustomNtpAddress}, no changes made.");
                return true;
            }

            // When TryGetNtpTimeAsync yields null, the host's local time is used instead of the
            // configured server's time.
            var dateTime = await this.ntpServerTimeRetriever.TryGetNtpTimeAsync(this.ntpServerSetting.Value) ?? this.timeSource.GetLocalTime();
            var setDateTimeResult = await this.SetLocalDateTimeAsync(device, ct, dateTime);
            // The NTP server is written even when setting the date failed, because each result is
            // kept separately and combined at the end.
            var setNtpResult = await this.SetNtpServerAsync(device, ct);

            return (setDateTimeResult && setNtpResult);
        }

        private async Task<bool> SetLocalDateTimeAsync(Device device, CancellationToken ct, DateTime dateTimeToSet)
        {
            Log.Info($"NVR: Set date and time {dateTimeToSet} for {device}.");
            // Writes with a fixed ProductType.PritaRo and setLocalDateTime false, unlike the
            // camera path, which passes the device's product type and true.
            var result = await this.dateTimeService.SetDateTimeAsync(device, ProductType.PritaRo, dateTimeToSet, ct, setLocalDateTime: false);
            if (!result)
            {
                Log.Warn($"Failed to set date and time on NVR {device}");
            }

            return result;
        }

        private async Task<bool> SetNtpServerAsync(Device device, CancellationToken ct)
        {
            Log.Info($"NVR: Set NTP server {this.ntpServerSetting.Value} for {device}.");

            var result = await this.nvrNtpService.SetNtpServerAsync(device, this.ntpServerSetting.Value, ct);
            if (!result)
            {
                Log.Warn($"Failed to set NTP server on NVR {device}");
            }

            return result;
        }

        private async Task<bool> SetTimeZoneAndDstAsync(Device device, CancellationToken token)
        {
            // DST is true only when the registry setting is on and the host's local zone supports
            // daylight saving.
            var isDstEnabled = this.timeSettingsRegistryReader.IsAutomaticallyAdjustClockForDstEnabled() && this.timeSource.LocalTimeZoneInfo.SupportsDaylightSavingTime;
            var posixTimeString = this.posixTimeConverter.CreatePosixString(this.timeSource.LocalTimeZoneInfo, this.timeSource.GetUtcTime());
            return await this.nvrTimeZoneAndDayLightService.SetTimeZoneAndDayLightSavingAsync(device, posixTimeString, isDstEnabled, token);
        }
    }
}
