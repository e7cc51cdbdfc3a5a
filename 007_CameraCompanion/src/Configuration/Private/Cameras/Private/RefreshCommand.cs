/*
 * Refreshes every camera's configuration in the background on demand. Cameras whose configuration
 * is still loading are skipped. The rest are reconfigured with the refresh operation while the
 * configuration cache is refreshed for all known cameras. A firmware upgrade refresh runs only
 * after all of these tasks finish.
 */
using Telvonex.Core.DependencyInjection;
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.Status;
using CameraCompanion.Configuration.ConfigurationTasks;
using CameraCompanion.Configuration.Operations;
using CameraCompanion.Devices.Cache.RefreshCommand;
using CameraCompanion.Devices.Firmware;
using CameraCompanion.Devices.Refresh;
using Common.Commands;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading.Tasks;

namespace CameraCompanion.Configuration.Private.Cameras.Private
{
    [SingleInstance]
    internal class RefreshCommand : AsyncCommandBase, IRefreshCommand
    {
        private readonly ICameraService _cameraService;
        private readonly IConfigurationStatusService _configurationStatusService;
        private readonly IConfigurationService _configurationService;
        private readonly IRefreshCameraOperation _refreshCameraOperation;
        private readonly IConfigurationCacheRefresher _configurationCacheRefresher;
        private readonly IFirmwareUpgradeRefresh _firmwareUpgradeRefresh;

        public override string TrackName => "Refresh cameras command";

        public RefreshCommand(ICameraService cameraService,
                              IConfigurationStatusService configurationStatusService,
                              IConfigurationService configurationService,
                              IRefreshCameraOperation refreshCameraOperation,
                              IConfigurationCacheRefresher configurationCacheRefresher,
                              IFirmwareUpgradeRefresh firmwareUpgradeRefresh)
        {
            _cameraService = cameraService;
            _configurationStatusService = configurationStatusService;
            _configurationService = configurationService;
            _refreshCameraOperation = refreshCameraOperation;
            _configurationCacheRefresher = configurationCacheRefresher;
            _firmwareUpgradeRefresh = firmwareUpgradeRefresh;
        }

        /// <summary>
        /// The command is always enabled; cameras that are busy are filtered out inside the run,
        /// not blocked here.
        /// </summary>
        public override bool CanExecute(object parameter = null) => true;

        /// <summary>
        /// Task.Run moves the whole sequence, including the camera enumeration, onto the thread
        /// pool so the caller gets a task back at once.
        /// </summary>
        public override Task ExecuteAsync(object parameter = null) => Task.Run(async () =>
                                                                               {
                                                                                   // A camera with no status entry gives null through
                                                                                   // the ?. operator, and null is not Loading, so the
                                                                                   // camera is included. Example: cameras A (ready), B
                                                                                   // (Loading) and C (no status) give A and C.
                                                                                   var camerasToRefresh = _cameraService.Cameras
                                                                                                                        .Where(camera => _configurationStatusService.TryGetCurrentStatus(camera.Id)?.Status != ConfigurationStatus.Loading)
                                                                                                                        .ToList();

                                                                                   Telvonex.Core.Logging.Log.Debug("Cameras to refresh: " + string.Join(", ", camerasToRefresh.Select(c => c.SerialNumber)));

                                                                                   // This query is lazy, so ConfigureCameraAsync is
                                                                                   // only called when Task.WhenAll enumerates the
                                                                                   // concatenation below. The progress callback is a
                                                                                   // no-op, and the bool results are never read.
                                                                                   IEnumerable<Task<bool>> refreshCamerasTask = camerasToRefresh
                                                                                       .Select(camera => _configurationService.ConfigureCameraAsync(camera,
                                                                                                                                                    _ => { },
                                                                                                                                                    _refreshCameraOperation));

                                                                                   // The cache refresh starts right here and takes
                                                                                   // every camera's serial number, including those
                                                                                   // skipped above. In the A, B, C example it gets all
                                                                                   // three.
                                                                                   Task[] refreshTasks = { _configurationCacheRefresher.RefreshValidDevicesAsync(_cameraService.Cameras.Select(c => c.SerialNumber).ToImmutableList()) };

                                                                                   // If any configuration or cache task throws, this
                                                                                   // await rethrows and the firmware refresh below does
                                                                                   // not run.
                                                                                   await Task.WhenAll(refreshCamerasTask.Concat(refreshTasks));

                                                                                   await _firmwareUpgradeRefresh.RefreshAsync();
                                                                               });
    }
}
