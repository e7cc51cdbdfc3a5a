/*
 * View model for a switch that stores or removes the current site for offline use. On load it
 * reads whether offline mode is already enabled for the current site. The toggle command then
 * either stores every device's certificate thumbprint and syncs the site, or removes the site from
 * the offline service, sending telemetry in both cases. A maintenance status stream is mirrored
 * into AnyDeviceInMaintenance for the view.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using CameraCompanion.Common.Service.Dialog.ErrorMessage;
using CameraCompanion.Configuration.Operations;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Certificates;
using CameraCompanion.Devices.Status;
using CameraCompanion.OfflineMode;
using CameraCompanion.Properties;
using CameraCompanion.Sites;
using Common;
using System.Reactive.Linq;

namespace CameraCompanion.Configuration.Private.Sites.Private
{
    [SingleInstance]
    internal class OfflineModeSaveSiteConfigurationWorkspaceViewModel : ViewModelBase
    {
        private readonly IOfflineSiteService _offlineSiteService;
        private readonly ISiteService _siteService;
        private readonly IConfigurationErrorHandler _configurationErrorHandler;
        private readonly IErrorMessageService _errorMessageService;
        private readonly IDeviceService _deviceService;
        private readonly IDeviceCertificateService _deviceCertificateService;

        public OfflineModeSaveSiteConfigurationWorkspaceViewModel(
            IOfflineSiteService offlineSiteService,
            ISiteService siteService,
            IMaintenanceStatusService maintenanceStatusService,
            IConfigurationErrorHandler configurationErrorHandler,
            IErrorMessageService errorMessageService,
            IDeviceService deviceService,
            IDeviceCertificateService deviceCertificateService)
        {
            _offlineSiteService = offlineSiteService;
            _siteService = siteService;
            _configurationErrorHandler = configurationErrorHandler;
            _errorMessageService = errorMessageService;
            _deviceService = deviceService;
            _deviceCertificateService = deviceCertificateService;
            ToggleCommandAsync = new AsyncCommand(ExecuteToggleCommandAsync);

            // Each notification overwrites AnyDeviceInMaintenance with the latest value; the
            // subscription is kept for the object's lifetime.
            maintenanceStatusService.AnyDeviceInMaintenance.Subscribe(AnyDeviceInMaintenanceHandler);
        }

        public bool IsSaveSiteOfflineEnabled
        {
            get => Get<bool>();
            set => Set(value);
        }

        public IAsyncCommand ToggleCommandAsync { get; }

        public bool AnyDeviceInMaintenance
        {
            get => Get<bool>();
            set => Set(value);
        }

        public override async Task OnLoadedAsync()
        {
            if (_siteService.TryGetCurrentSite(out var result))
            {
                // The flag is awaited before the base load runs, so it is already set when
                // base.OnLoadedAsync is called.
                IsSaveSiteOfflineEnabled = await _offlineSiteService.IsOfflineModeEnabledAsync(result.Id, CancellationToken.None);
            }
            else
            {
                // Without a current site the switch shows off instead of keeping a value from an
                // earlier load.
                IsSaveSiteOfflineEnabled = false;
            }

            await base.OnLoadedAsync();
        }

        private async Task ExecuteToggleCommandAsync()
        {
            // With no current site the command does nothing: no message and no telemetry.
            if (!_siteService.TryGetCurrentSite(out var currentSite))
            {
                return;
            }

            // The branch follows the flag's value at execution time: true stores certificates and
            // syncs the site, false removes it.
            if (IsSaveSiteOfflineEnabled)
            {
                // Thumbprint fetches for all devices run concurrently, and each one returns true
                // on success. Example: results true, false and true make All false, so the error
                // message appears.
                var getAndStoreCertificateResults = await Task.WhenAll(_deviceService.GetDevices()
                                                                                      .Select(d => _deviceCertificateService.TryGetAndStoreDeviceCertificateThumbprintAsync(currentSite.Id, new Device(d.SerialNumber), d.ProductType, CancellationToken.None))
                                                                                      .ToList());

                if (!getAndStoreCertificateResults.All(r => r))
                {
                    // A certificate failure only shows a message. The sync below still runs, so a
                    // failed sync can show a second error.
                    _errorMessageService.ShowErrorMessage(Resources.OfflineModeSaveSiteWorkspaceViewModel_CaptionError, Resources.OfflineModeSaveSiteWorkspaceViewModel_SynchronizationErrorMessage);
                }

                var syncResult = await _offlineSiteService.AddOrUpdateAsync(currentSite.Id, currentSite.Name, CancellationToken.None);

                // Telemetry records the site id, the flag and the sync outcome whether the sync
                // succeeded or not.
                OfflineModeSaveSiteTelemetry.SendTrackData(currentSite.Id, IsSaveSiteOfflineEnabled, syncResult.Success);

                if (!syncResult.Success)
                {
                    // Failures tied to user configuration get the detailed error dialog; any other
                    // failure gets the generic synchronization message.
                    if (syncResult.UserConfigurationFailed.Any())
                    {
                        _configurationErrorHandler.ShowErrorDialog(syncResult.UserConfigurationFailed);
                    }
                    else
                    {
                        _errorMessageService.ShowErrorMessage(Resources.OfflineModeSaveSiteWorkspaceViewModel_CaptionError, Resources.OfflineModeSaveSiteWorkspaceViewModel_SynchronizationErrorMessage);
                    }
                }
            }
            else
            {
                // Removal returns a plain bool that goes only to telemetry; a failed removal shows
                // nothing to the user.
                var removeResult = await _offlineSiteService.RemoveAsync(currentSite.Id, CancellationToken.None);

                OfflineModeSaveSiteTelemetry.SendTrackData(currentSite.Id, IsSaveSiteOfflineEnabled, removeResult);
            }
        }

        private void AnyDeviceInMaintenanceHandler(AnyDeviceInMaintenanceNotification notification)
        {
            AnyDeviceInMaintenance = notification.IsInMaintenance;
        }
    }
}
