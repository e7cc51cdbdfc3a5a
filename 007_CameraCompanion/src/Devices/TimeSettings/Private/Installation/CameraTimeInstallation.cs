/*
 * Sets up a camera's clock during installation through parameter reads and writes.
 * InstallTimeAsync runs four steps in a fixed order: it sets the sync source to manual, writes the
 * time zone and DST flag only when the stored zone does not match, sets the clock and NTP server
 * as the current NTP state and storage type require, and finally sets the sync source to NTP.
 * Every step awaits the one before, so a thrown exception skips the rest and leaves the sync
 * source at manual. The time zone string and DST choice come from the host's local time zone and a
 * registry setting.
 */
using System;
using System.Collections.Specialized;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Vapix;
using Telvonex.Vapix.Parameters;
using CameraCompanion.Configuration;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Devices.Storage;
using CameraCompanion.Devices.TimeSettings.Private.Ntp;
using CameraCompanion.Wrappers.Vapix.Param;
using Common.System;
using Common.OS;

namespace CameraCompanion.Devices.TimeSettings.Private.Installation
{
    internal class CameraTimeInstallation : ICameraTimeInstallation
    {
        /// <summary>
        /// Value written to the DST-enabled parameter when automatic DST adjustment is switched on.
        /// </summary>
        internal const string YesParameter = "yes";
        /// <summary>
        /// Static parameter sets are shared by all instances, and each one sets only the sync
        /// source.
        /// </summary>
        private static readonly NameValueCollection ManualTimeParameters = new NameValueCollection { { Time.SyncSource, "None" } };
        private static readonly NameValueCollection NtpTimeParameters = new NameValueCollection { { Time.SyncSource, "NTP" } };

        private readonly ITimeSource timeSource;
        private readonly IParamClientWrapper paramClientWrapper;
        private readonly IPosixTimeConverter posixTimeConverter;
        private readonly ITimeSettingsRegistryReader timeSettingsRegistryReader;
        private readonly IDateTimeService dateTimeService;
        private readonly IInstallationTimeService installationTimeService;
        private readonly IInternalNtpSettingsService ntpSettingsService;

        public CameraTimeInstallation(ITimeSource timeSource,
                                      IParamClientWrapper paramClientWrapper,
                                      IPosixTimeConverter posixTimeConverter,
                                      ITimeSettingsRegistryReader timeSettingsRegistryReader,
                                      IDateTimeService dateTimeService,
                                      IInstallationTimeService installationTimeService,
                                      IInternalNtpSettingsService ntpSettingsService)
        {
            this.timeSource = timeSource;
            this.paramClientWrapper = paramClientWrapper;
            this.posixTimeConverter = posixTimeConverter;
            this.timeSettingsRegistryReader = timeSettingsRegistryReader;
            this.dateTimeService = dateTimeService;
            this.installationTimeService = installationTimeService;
            this.ntpSettingsService = ntpSettingsService;
        }

        /// <summary>
        /// Returns true only when all four steps complete; a VapixException or cancellation returns
        /// false, and any other exception reaches the caller.
        /// </summary>
        public async Task<bool> InstallTimeAsync(Device device, ProductType productType, IStorageInformation storageInformation, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            Log.Info("Configuring date and time on camera: {0}", device);

            try
            {
                // Switching to manual sync first means the sync source is only set to NTP once the
                // time zone and NTP steps have succeeded.
                await this.SetSyncSourceToNoneAsync(device, ct);
                await this.InstallTimeZoneIfNotInstalledAsync(device, ct);
                await this.ConfigureNtpAsync(device, productType, storageInformation, ct);
                await this.SetSyncSourceToNtpAsync(device, ct);

                Log.Info($"Date and time configuration finished on {device}");
                return true;
            }
            catch (VapixException e)
            {
                Log.Warn($"Error when configuring time settings on {device}. {e}.");
                return false;
            }
            catch (OperationCanceledException)
            {
                return false;
            }
        }

        /// <summary>
        /// The clock is written when NTP is not configured or the storage is a StreamStorageInfo,
        /// which needs setting even if NTP is already configured.
        /// </summary>
        private async Task ConfigureNtpAsync(Device device, ProductType productType, IStorageInformation storageInformation, CancellationToken ct)
        {
            var ntpConfig = await this.ntpSettingsService.GetNtpSettingsAsync(device, productType, ct);
           
            // For any other storage type, a configured NTP setup goes to the custom-NTP or
            // keep-as-is branch.
            if (!ntpConfig.IsConfigured || storageInformation is StreamStorageInfo)
            {
                var streamStorage = storageInformation as StreamStorageInfo;
                // The NVR serial number is null unless the storage is stream storage, so the
                // initial time is then requested without one.
                var dateTime = await this.installationTimeService.GetInitialDateTimeAsync(streamStorage?.NvrSerialNumber, ct);
                Log.Info($"Setting local date and time to {dateTime} on device: {device}.");

                await this.dateTimeService.SetDateTimeAsync(device, productType, dateTime, ct, setLocalDateTime: true).ConfigureAwait(false);
                // With stream storage, the NVR's IPv6 address, if known, goes into the NTP
                // parameter; otherwise the address is null.
                var parameter = new NtpParameter(device, productType, streamStorage?.NvrIpv6Info?.Ipv6Address);
                await this.ntpSettingsService.SetNtpServerAsync(parameter, ct).ConfigureAwait(false);
            }
            else if (ntpConfig.IsUsingCustomNtp)
            {
                // A custom NTP address is replaced by building the parameter with no address.
                var parameter = new NtpParameter(device, productType, null);
                await this.ntpSettingsService.SetNtpServerAsync(parameter, ct).ConfigureAwait(false);
            }
            else
            {
                // A configured, non-custom NTP setup is left unchanged; only the clock branch
                // above writes the date and time.
                Log.Info($"NTP server already configured for {device}, ntp: '{ntpConfig.CustomNtpAddress}'.");
            }
        }

        private Task SetSyncSourceToNoneAsync(Device device, CancellationToken ct)
        {
            return this.paramClientWrapper.SetParametersAsync(device, ManualTimeParameters, ct);
        }

        /// <summary>
        /// Any VapixException from reading or writing is logged and rethrown, so InstallTimeAsync
        /// catches it and returns false.
        /// </summary>
        private async Task InstallTimeZoneIfNotInstalledAsync(Device device, CancellationToken ct)
        {
            Log.Info($"Install time zone for {device}.");

            try
            {
                var result = await this.paramClientWrapper.GetParametersAsync(device, new[] { Time.POSIXTimeZone }, ct);

                await this.HandleGetTimeZoneResponseAsync(result, device, ct);
            }
            catch (VapixException)
            {
                Log.Warn($"Failed to get the time zone parameter for {device}.");
                throw;
            }
        }

        private Task SetSyncSourceToNtpAsync(Device device, CancellationToken ct)
        {
            return this.paramClientWrapper.SetParametersAsync(device, NtpTimeParameters, ct);
        }

        /// <summary>
        /// The time zone is rewritten both when the parameter is missing and when its value fails
        /// HasCorrectId; only a matching value skips the write.
        /// </summary>
        private Task HandleGetTimeZoneResponseAsync(NameValueCollection result, Device device, CancellationToken ct)
        {
            if (result[Time.POSIXTimeZone] != null)
            {
                if (this.posixTimeConverter.HasCorrectId(result[Time.POSIXTimeZone]))
                {
                    Log.Info($"Time zone for {device}, was already set in previous installation, no changes.");
                    // Returns a completed task so the caller's await goes on without a parameter
                    // write.
                    return TaskBuilder.FromIsCompleted();
                }
            }
            else
            {
                Log.Warn($"The time zone parameter for {device} has no value.");
            }

            return this.SetTimeZoneAndDtsAsync(device, ct);
        }

        /// <summary>
        /// Sends the DST flag and POSIX zone string together in a single parameter write.
        /// </summary>
        private Task SetTimeZoneAndDtsAsync(Device device, CancellationToken ct)
        {
            var parameterSet = new NameValueCollection();

            // DST is enabled only if the registry setting allows it and the host's zone has
            // daylight saving; for example, a zone without DST gets "no" even when the setting is
            // on.
            if (this.timeSettingsRegistryReader.IsAutomaticallyAdjustClockForDstEnabled() && this.timeSource.LocalTimeZoneInfo.SupportsDaylightSavingTime)
            {
                Log.Info($"Enable automatically adjust clock for DTS for {device}.");
                parameterSet.Add(Time.DST.Enabled, YesParameter);
            }
            else
            {
                Log.Info($"Disable automatically adjust clock for DTS for {device}.");
                parameterSet.Add(Time.DST.Enabled, "no");
            }

            // The current UTC time is passed with the zone, so the POSIX string is built for the
            // host zone at that moment.
            var posixTimeString = this.posixTimeConverter.CreatePosixString(this.timeSource.LocalTimeZoneInfo, this.timeSource.GetUtcTime());
            parameterSet.Add(Time.POSIXTimeZone, posixTimeString);

            Log.Info($"Set time zone for device: {device}.");

            return this.paramClientWrapper.SetParametersAsync(device, parameterSet, ct);
        }
    }
}
