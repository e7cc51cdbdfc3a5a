/*
 * Auto-started plugin that starts the firmware upgrade info service at startup and disposes it at
 * shutdown, in both cases only when the application is not in offline mode.
 */
namespace CameraCompanion.Devices.Firmware.Private
{
    using CameraCompanion.OfflineMode;
    using CameraCompanion.ApplicationStartup.Services;
    using Telvonex.Core.Contracts;

    internal class FirmwareUpgradeAutoStartedPlugin : IAutoStartedPlugin
    {
        private readonly IFirmwareUpgradeInfoService firmwareUpgradeInfoService;
        private readonly IOfflineState offlineState;

        public FirmwareUpgradeAutoStartedPlugin(
            IFirmwareUpgradeInfoService firmwareUpgradeInfoService,
            IOfflineState offlineState)
        {
            this.firmwareUpgradeInfoService = firmwareUpgradeInfoService;
            this.offlineState = offlineState;
        }

        public void Start()
        {
            if (!this.offlineState.IsOfflineMode)
            {
                this.firmwareUpgradeInfoService.Start();
            }
        }

        public void Dispose()
        {
            // Start uses the same offline check, so the service is disposed only if it was
            // started, provided the offline state does not change in between.
            if (!this.offlineState.IsOfflineMode)
            {
                this.firmwareUpgradeInfoService.Dispose();
            }
        }
    }
}
