/*
 * Chooses the starting date and time for a camera being installed. When a recorder's serial number
 * is given, it first reads that recorder's clock through the date-time service. If that read
 * fails, or no serial number was given, it asks the configured time server. If the time server
 * gives nothing, it falls back to the time source's local time. The sources are tried one after
 * another, and only the first one that answers supplies the result.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Devices.TimeSettings.Private.Ntp.Server;
using CameraCompanion.Settings;
using Common;
using Common.System;

namespace CameraCompanion.Devices.TimeSettings.Private.Ntp
{
    /// <summary>
    /// A camera recording to a recorder starts from the recorder's clock; otherwise, or when the
    /// recorder's clock cannot be read, from the time server's time, and failing that from the PC's
    /// clock.
    /// </summary>
    internal class InstallationTimeService : IInstallationTimeService
    {
        private readonly IDeviceFactory deviceFactory;
        private readonly IDateTimeService dateTimeService;
        private readonly INtpServerTimeRetriever ntpServerTimeRetriever;
        private readonly INtpServerSetting ntpServerSetting;
        private readonly ITimeSource timeSource;

        public InstallationTimeService(IDeviceFactory deviceFactory, IDateTimeService dateTimeService, INtpServerTimeRetriever ntpServerTimeRetriever,
            INtpServerSetting ntpServerSetting, ITimeSource timeSource)
        {
            this.deviceFactory = deviceFactory;
            this.dateTimeService = dateTimeService;
            this.ntpServerTimeRetriever = ntpServerTimeRetriever;
            this.ntpServerSetting = ntpServerSetting;
            this.timeSource = timeSource;
        }

        public async Task<DateTime> GetInitialDateTimeAsync(SerialNumber? serialNumber, CancellationToken ct)
        {
            if (serialNumber.HasValue)
            {
                // The recorder is created from its serial number and read as a PritaRo product
                // type.
                var nvrTime = await this.dateTimeService.GetDateTimeAsync(this.deviceFactory.Create(serialNumber.Value), ProductType.PritaRo, ct);
                if (nvrTime.TryGetResult(out var dateTime))
                {
                    return dateTime;
                }

                // Logs the failure and falls through to the time server instead of throwing.
                Log.Info($"Could not read the time of {serialNumber.Value}, using the time server's time.");
            }

            // A null result from the time server makes ?? take the time source's local time, so a
            // value is always returned.
            return await this.ntpServerTimeRetriever.TryGetNtpTimeAsync(this.ntpServerSetting.Value) ?? this.timeSource.GetLocalTime();
        }
    }
}
