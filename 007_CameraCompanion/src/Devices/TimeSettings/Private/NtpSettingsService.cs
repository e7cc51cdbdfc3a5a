/*
 * Routes NTP reads and writes to one of two backends by product type. PritaRo goes to the NVR NTP
 * service, and every other type goes to the camera-device NTP service. When setting, the server
 * address is the parameter's custom server if it has one, otherwise the application's NTP server
 * setting. The backend tasks are returned without awaiting, so their results and exceptions pass
 * straight to the caller.
 */
using Telvonex.Core.Logging;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Devices.TimeSettings.Private.Ntp;
using CameraCompanion.Devices.TimeSettings.Private.Ntp.CameraDevice;
using CameraCompanion.Devices.TimeSettings.Private.Ntp.Nvr;
using Common.Settings;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Settings;

namespace CameraCompanion.Devices.TimeSettings.Private
{
    internal class NtpSettingsService : IInternalNtpSettingsService, INtpSettingsService
    {
        public NtpSettingsService(
            ICameraDeviceNtpService cameraDeviceNtpService,
            INvrNtpService nvrNtpService,
            INtpServerSetting ntpServerSetting)
        {
            this.cameraDeviceNtpService = cameraDeviceNtpService;
            this.nvrNtpService = nvrNtpService;
            this.ntpServerSetting = ntpServerSetting;
        }

        public Task<bool> SetNtpServerAsync(NtpParameter parameter, CancellationToken ct)
        {
            // The setting is read through its IReadSetting<string> view. For example, a parameter
            // without a custom server gets whatever value is currently configured.
            var ntpAddress = parameter.TryGetCustomNtpServer(out var customNtpServerAddress) ? customNtpServerAddress : ((IReadSetting<string>)ntpServerSetting).Value;
            Log.Info($"Setting NTP server address on {parameter.Device} to {ntpAddress}.");

            Task<bool> result;
            // Every type other than PritaRo, Unknown included, is treated as a camera device.
            if (parameter.ProductType == ProductType.PritaRo)
                result = nvrNtpService.SetNtpServerAsync(parameter.Device, ntpAddress, ct);
            else
                result = cameraDeviceNtpService.SetNtpServerAsync(parameter.Device, ntpAddress, ct);

            return result;
        }

        public Task<DeviceNtpConfig> GetNtpSettingsAsync(Device device, ProductType productType, CancellationToken ct)
        {
            Task<DeviceNtpConfig> result;
            // Same routing as SetNtpServerAsync, so an Unknown product type also goes to the
            // camera-device service.
            if (productType == ProductType.PritaRo)
                result = nvrNtpService.GetNtpConfigurationAsync(device, ct);
            else
                result = cameraDeviceNtpService.GetNtpSettingsAsync(device, ct);

            return result;
        }

        private readonly ICameraDeviceNtpService cameraDeviceNtpService;
        private readonly INvrNtpService nvrNtpService;
        private readonly INtpServerSetting ntpServerSetting;
    }
}
