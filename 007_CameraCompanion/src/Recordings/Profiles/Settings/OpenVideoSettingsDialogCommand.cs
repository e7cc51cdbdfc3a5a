/*
 * Opens the video settings dialog for one camera and applies what the user accepts. The
 * constructor reads whether the camera is configurable and keeps that flag current through a
 * status subscription filtered to this camera; the flag is what CanExecute returns. ExecuteAsync
 * looks up the camera and collects the dialog parameters behind a progress dialog. It builds the
 * dialog view model from those parameters and shows it modally. Only on confirmation does it write
 * the new high and low stream profiles, inside a configuration scope for the camera's serial
 * number. The disposer ends the subscription when the camera is removed.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.Vapix;
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.CollectionChanges;
using CameraCompanion.Cameras.Status;
using CameraCompanion.Common.UI.Progress;
using CameraCompanion.Configuration.Operations;
using CameraCompanion.Devices.Storage.Disks;
using CameraCompanion.Properties;

namespace CameraCompanion.Recordings.Profiles.Settings
{
    internal class OpenVideoSettingsDialogCommand : global::Common.Commands.AsyncCommandBase, IOpenVideoSettingsDialogCommand, IDisposable
    {
        private readonly CameraId cameraId;
        private readonly IViewService viewService;
        private readonly IVideoSettingsDialogService videoSettingsDialogService;
        private readonly IProgressService progressService;
        private readonly ICommandManagerService commandManagerService;
        private readonly ICameraService cameraService;
        private readonly Func<VideoSettingsDialogParameters, IVideoSettingsDialogViewModel> provider;
        /// <summary>
        /// Held only so that Dispose can end the status subscription.
        /// </summary>
        private readonly IDisposable configurationStatusSubscription;
        private readonly IConfigurationScope configurationScope;

        private bool isConfigurable;

        public override string TrackName { get; } = "Open video settings dialog command";

        public OpenVideoSettingsDialogCommand(
            CameraId cameraId,
            IViewService viewService,
            IVideoSettingsDialogService videoSettingsDialogService,
            IProgressService progressService,
            IConfigurationStatusService configurationStatusService,
            ICommandManagerService commandManagerService,
            ICameraService cameraService,
            Func<VideoSettingsDialogParameters, IVideoSettingsDialogViewModel> provider,
            IDisposer disposer,
            IConfigurationScope configurationScope)
        {
            this.cameraId = cameraId;
            this.viewService = viewService;
            this.videoSettingsDialogService = videoSettingsDialogService;
            this.progressService = progressService;
            this.commandManagerService = commandManagerService;
            this.provider = provider;
            this.configurationScope = configurationScope;
            this.cameraService = cameraService;

            // Seeded here so CanExecute has a value before any status notification arrives.
            isConfigurable = configurationStatusService.IsConfigurable(cameraId);

            configurationStatusSubscription = configurationStatusService
                .CameraConfigurationStatusChanged
                .Where(n => n.CameraId == cameraId)
                .Subscribe(HandleStatusChanged);

            // Registers this command so that Dispose runs, ending the status subscription, when
            // the camera is removed from the site.
            disposer.DisposeWhenCameraIsRemoved(this, cameraId);
        }

        public override bool CanExecute(object parameter = null)
        {
            return isConfigurable;
        }

        public override async Task ExecuteAsync(object parameter = null)
        {
            // The camera may have been removed after the command was created; in that case nothing
            // is shown and only a warning is logged.
            var camera = cameraService.TryGetCamera(cameraId);
            if (camera == null)
            {
                Log.Warn($"Could not start video quality settings: camera was not in site.");
                return;
            }

            VideoSettingsDialogParameters parameters;
            try
            {
                // The fetch runs with no cancellation, under a progress dialog that is given a
                // title, a progress text and an error text. Only VapixException and
                // DeviceDiskException are caught below; any other exception propagates out of
                // ExecuteAsync.
                parameters = await progressService.ShowProgressDialogAsync(videoSettingsDialogService.GetVideoSettingsDialogParametersAsync(camera, System.Threading.CancellationToken.None), Resources.VideoSettingsDialog_ProgressTitle,
                    Resources.VideoSettingsDialog_Progress, Resources.VideoSettingsDialog_CouldNotGetCameraConfiguration);

                // A null result ends the command with a warning, and no dialog opens.
                if (parameters == null)
                {
                    Log.Warn($"Could not start video quality settings: parameters could not be collected");
                    return;
                }
            }
            catch (VapixException e)
            {
                Log.Warn($"Error when starting video quality settings: {e}");
                return;
            }
            catch (DeviceDiskException e)
            {
                Log.Warn($"Error when starting video quality settings: {e}");
                return;
            }

            var dialogViewModel = provider(parameters);

            // ShowDialog returns a nullable bool; false and null both leave the camera unchanged.
            var result = viewService.ShowDialog<VideoSettingsDialog>(dialogViewModel);
            if (result == true)
            {
                // The await sits inside the using block, so the scope stays open until the profile
                // changes have been applied and is closed even if applying throws.
                using (configurationScope.Begin(camera.SerialNumber))
                {
                    await videoSettingsDialogService.ApplyDialogChangesAsync(camera, dialogViewModel.SerialNumber,
                        dialogViewModel.GetNewHighStreamProfile(),
                        dialogViewModel.GetNewLowStreamProfile());
                }
            }
        }

        public void Dispose()
        {
            configurationStatusSubscription?.Dispose();
        }

        private void HandleStatusChanged(CameraConfigurationStatusNotification status)
        {
            isConfigurable = status.IsConfigurable;
            // Asks the command manager to requery, so bound controls read the new CanExecute
            // result.
            commandManagerService.InvalidateRequerySuggested();
        }
    }
}
