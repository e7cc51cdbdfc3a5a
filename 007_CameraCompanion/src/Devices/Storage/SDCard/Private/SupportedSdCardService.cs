/*
 * Checks the SD cards in a device against a wear value reported per card, where two negative
 * values are sentinels. WearDeviceWithoutSdCard marks a card whose information could not be read,
 * and WearSdCardTypeNotSupported marks a card type without wear data.
 * ContainsOnlySupportedSdCardsAsync gives a yes, no or failed answer for the whole device, sending
 * telemetry on a "no". GetSdCardTypeAsync classifies a single disk by the same values.
 */
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Firmware.FirmwareInfo;
using CameraCompanion.Cameras;
using CameraCompanion.Common.Service;
using CameraCompanion.Devices.Cache;
using CameraCompanion.Devices.Storage.Disks;
using Common.Telemetry;
using Common.Telemetering;
using CameraCompanion.Telemetry;

namespace CameraCompanion.Devices.Storage.SDCard.Private
{
    internal sealed class SupportedSdCardService : ISupportedSdCardService
    {
        private const int WearDeviceWithoutSdCard = -2;
        private const int WearSdCardTypeNotSupported = -1;

        private readonly IDiskHealthService diskHealthService;

        public SupportedSdCardService(IDiskHealthService diskHealthService)
        {
            this.diskHealthService = diskHealthService;
        }

        public async Task<ServiceResponse<bool>> ContainsOnlySupportedSdCardsAsync(Device device, DeviceCapabilities deviceCapabilities, HardwareId hardwareId, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(deviceCapabilities);

            // Devices without local storage support, and the listed door-station hardware ids, are
            // reported as supported without querying disk health.
            if (!deviceCapabilities.HasLocalStorageSupport || HardwareSupport.HardwareIdsDoorStationA8105E.Contains(hardwareId))
            {
                return new ServiceResponse<bool>(true);
            }

            IImmutableList<DiskHealthStatus> sdCardsAndHealth = await diskHealthService.GetSdCardHealthAsync(device, ct);

            // A null health list is reported as a failed response, not as unsupported.
            if (sdCardsAndHealth == null)
            {
                Log.Warn($"Error when trying to get SD card information from {device}.");
                return ServiceResponse<bool>.FailedResponse;
            }

            // The first card with a sentinel value decides the answer; any other wear value moves
            // on to the next card. An empty list, or cards with only non-negative wear such as 0
            // or 37, gives true.
            foreach (var sdCardAndHealth in sdCardsAndHealth)
            {
                switch (sdCardAndHealth.Wear)
                {
                    case WearDeviceWithoutSdCard:
                        Log.Warn($"Error when trying to get SD card information from {device}. Wear returned {sdCardAndHealth.Wear}.");
                        return ServiceResponse<bool>.FailedResponse;
                    case WearSdCardTypeNotSupported:
                        Log.Warn($"SD card wear information not available from {device}. Wear returned {sdCardAndHealth.Wear}.");
                        SendSdCardTelemetry(device);
                        return new ServiceResponse<bool>(false);
                }
            }

            return new ServiceResponse<bool>(true);
        }

        public async Task<SdCardType> GetSdCardTypeAsync(Device device, string diskId, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNullOrWhiteSpace(diskId);

            IImmutableList<DiskHealthStatus> sdCardsAndHealth = await diskHealthService.GetSdCardHealthAsync(device, ct);

            // SingleOrDefault throws if two health entries share the same disk id.
            var diskHealth = sdCardsAndHealth?.SingleOrDefault(h => h.DiskId == diskId);

            // A missing entry or the no-card value yields Unknown rather than ThirdPartySdCard.
            if (diskHealth == null || diskHealth.Wear == WearDeviceWithoutSdCard)
            {
                return SdCardType.Unknown;
            }

            // Every wear value other than the two sentinels counts as a Telvonex card. For
            // example, wear 12 gives TelvonexSdCard and wear -1 gives ThirdPartySdCard.
            return diskHealth.Wear != WearSdCardTypeNotSupported
                ? SdCardType.TelvonexSdCard
                : SdCardType.ThirdPartySdCard;
        }

        /// <summary>
        /// The device serial number goes into the event through AnonymizeAndAddSerialNumber, under
        /// the UnsupportedSDCardWarningDisplayed label.
        /// </summary>
        private static void SendSdCardTelemetry(Device device)
        {
            var trackData = new TrackData()
                .AnonymizeAndAddSerialNumber(device.SerialNumber);

            Track.Event(TelemetryCategory.Failure, TelemetryLabel.UnsupportedSDCardWarningDisplayed, trackData);
        }
    }
}
