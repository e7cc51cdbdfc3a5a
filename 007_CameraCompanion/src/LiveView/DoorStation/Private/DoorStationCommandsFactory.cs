/*
 * Builds UI commands for door stations. Open-door commands are cached per device serial number, so
 * every caller asking about the same device gets the same AsyncCommand instance. A cache entry is
 * dropped when the session reports that the camera device was removed. The ignore-calls command is
 * a single RelayCommand shared by all cameras; it flips a setting and publishes the new value.
 * Both factory methods return null when the camera is unknown.
 */
#region Namespaces

namespace CameraCompanion.LiveView.DoorStation.Private
{
    using System;
    using System.Collections.Concurrent;
    using System.Reactive.Linq;
    using System.Threading.Tasks;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;
    using CameraCompanion.Cameras;
    using CameraCompanion.LiveView.DoorStation;
    using CameraCompanion.Session;
    using CameraCompanion.Session.Notifications;

    #endregion

    [SingleInstance]
    internal class DoorStationCommandsFactory : IDoorStationCommandsFactory
    {
        private readonly ICameraService cameraService;
        private readonly IDoorControlService doorControlService;
        private readonly ICommandManagerService commandManagerService;
        private readonly IIgnoreDoorStationCallsSetting ignoreCallsSetting;
        private readonly IIgnoreDoorStationCallsNotifier ignoreCallsNotifier;

        private readonly IRelayCommand ignoreCallsCommand;
        /// <summary>
        /// Keyed by the serial number cast to string. Entries are added in CreateOpenDoorCommand
        /// and removed when the device is removed from the session.
        /// </summary>
        private readonly ConcurrentDictionary<string, IAsyncCommand> openDoorCommands = new ConcurrentDictionary<string, IAsyncCommand>();

        public DoorStationCommandsFactory(
            ICameraService cameraService,
            ISessionDeviceNotifier sessionDeviceNotifier,
            IDoorControlService doorControlService,
            ICommandManagerService commandManagerService,
            IIgnoreDoorStationCallsSetting ignoreCallsSetting,
            IIgnoreDoorStationCallsNotifier ignoreCallsNotifier)
        {
            this.cameraService = cameraService;
            this.doorControlService = doorControlService;
            this.commandManagerService = commandManagerService;
            this.ignoreCallsSetting = ignoreCallsSetting;
            this.ignoreCallsNotifier = ignoreCallsNotifier;

            // Removing the entry means a later request for a re-added device builds a new command
            // bound to its current camera.
            sessionDeviceNotifier.SessionDeviceChanged
                .OfType<SessionDeviceRemovedNotification>()
                .WhereCameras()
                .Subscribe(n => this.openDoorCommands.TryRemove((string)n.Item1.SerialNumber, out _));

            this.ignoreCallsCommand = new RelayCommand(this.ToggleIgnoreCallsSetting);
        }

        public IAsyncCommand CreateOpenDoorCommand(CameraId cameraId)
        {
            var camera = this.cameraService.TryGetCamera(cameraId);
            if (camera == null)
            {
                return null;
            }

            if (this.openDoorCommands.TryGetValue((string)camera.SerialNumber, out var command))
            {
                return command;
            }

            // The lambda captures the camera found here. A later request whose camera id maps to
            // the same serial number reuses this command, and so unlocks this camera's Id.
            command = new AsyncCommand(() => this.UnlockDoorAsync(camera.Id));
            this.openDoorCommands[(string)camera.SerialNumber] = command;
            return command;
        }

        public IRelayCommand CreateIgnoreCallsCommand(CameraId cameraId)
        {
            var camera = this.cameraService.TryGetCamera(cameraId);
            // The same instance is returned for every known camera, because it toggles the one
            // setting held by this factory.
            return camera != null ? this.ignoreCallsCommand : null;
        }

        private async Task UnlockDoorAsync(CameraId cameraId)
        {
            // The logging context is disposed in the finally block, so it ends even if
            // OpenDoorAsync throws.
            var context = Log.CreateDisposableContext(null);
            try
            {
                Log.Info("Invoking unlock door command.");
                var success = await this.doorControlService.OpenDoorAsync(cameraId);
                // Asks the command manager to re-check command states after each unlock attempt,
                // whether it succeeded or not.
                this.commandManagerService.InvalidateRequerySuggested();

                if (success)
                {
                    Log.Info($"Unlocked door on {cameraId}");
                }
                else
                {
                    Log.Warn($"Failed to unlock door on {cameraId}");
                }
            }
            finally
            {
                context?.Dispose();
            }
        }

        private void ToggleIgnoreCallsSetting()
        {
            // The value published is the one read back after the write, which keeps subscribers
            // such as OpenDoorButtonViewModel in step with the stored setting.
            this.ignoreCallsSetting.Value = !this.ignoreCallsSetting.Value;
            this.ignoreCallsNotifier.Publish(this.ignoreCallsSetting.Value);
        }
    }
}
