/*
 * Starts a background refresh of the configuration cache for every NVR, opens the add-devices
 * wizard modally while that refresh may still be running, and refreshes the site session only if
 * the wizard returns true. The refresh task and the session refresh are handed to FailOnFaulted
 * instead of being awaited. The command can always run and finishes by pruning cached resolutions
 * against the cameras known afterwards.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.Cameras;
using CameraCompanion.Devices.Cache.RefreshCommand;
using CameraCompanion.Devices.Nvr;
using CameraCompanion.Media.StreamProfiles.Resolutions;
using CameraCompanion.Session;
using CameraCompanion.Wizard;
using Common;
using Common.Commands;

using static System.FormattableString;

namespace CameraCompanion.Configuration.AddDevices.Private
{
    [SingleInstance]
    internal class OpenAddDevicesCommand : CommandBase, IOpenAddDevicesCommand
    {
        private readonly IResolutionsService resolutionsService;
        private readonly ICameraService cameraService;
        private readonly INvrService nvrService;
        private readonly IConfigurationCacheRefresher configurationCacheRefresher;
        private readonly IWizardService wizardService;
        private readonly ISiteSessionService siteSessionService;

        public OpenAddDevicesCommand(IResolutionsService resolutionsService, ICameraService cameraService, INvrService nvrService, IConfigurationCacheRefresher configurationCacheRefresher, IWizardService wizardService, ISiteSessionService siteSessionService)
        {
            this.resolutionsService = resolutionsService;
            this.cameraService = cameraService;
            this.nvrService = nvrService;
            this.configurationCacheRefresher = configurationCacheRefresher;
            this.wizardService = wizardService;
            this.siteSessionService = siteSessionService;
        }

        public override string TrackName => "Open add devices command";

        public override bool CanExecute(object parameter = null) => true;

        public override void ExecuteCommand(object parameter = null)
        {
            Log.Info("ControlEvent - Add devices");

            // Not awaited, so the wizard opens at once and the NVR caches refresh alongside it.
            RefreshInSiteNvrCachesAsync().FailOnFaulted();

            // Only a true result triggers the session refresh; any other result skips it.
            if (wizardService.OpenWizard(WizardType.AddDevices) is true)
            {
                siteSessionService.RefreshAsync(CancellationToken.None).FailOnFaulted();
            }

            // Runs whatever the wizard returned, so resolutions stay cached only for cameras in
            // the current unique-device list.
            resolutionsService.ClearCacheExcept(cameraService.UniqueCameraDevices);
        }

        private async Task RefreshInSiteNvrCachesAsync()
        {
            Log.Info(Invariant($"Refreshing NVR caches."));

            // One refresh per NVR, keyed by serial number, all started together; WhenAll faults if
            // any one faults and completes at once when there are no NVRs.
            await Task.WhenAll(nvrService.Devices.Select(n => configurationCacheRefresher.RefreshAsync(n.SerialNumber)));
        }
    }
}
