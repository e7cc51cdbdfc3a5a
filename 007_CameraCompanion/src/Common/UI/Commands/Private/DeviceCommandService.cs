/*
 * Decides whether a command tied to the selected device may run, and publishes each change of that
 * decision. Four subscriptions start re-evaluation on the UI thread: status changes and
 * configuration changes of the selected device, device selection changes, and camera selection
 * changes. An evaluation returns false when no device is selected. Otherwise it checks the
 * device's connection status and then either the selected camera's configuration or the device's
 * own configuration against the registered predicates. The custom async predicate is awaited only
 * when that check passes. The result is cached, and only a flip of the cached value requeries
 * commands and emits on CanExecuteChanged.
 */
using System;
using System.Globalization;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.Status;
using CameraCompanion.Configuration;
using CameraCompanion.Devices.Status;
using global::Common;

namespace CameraCompanion.Common.UI.Commands.Private
{
    internal class DeviceCommandService : IDeviceCommandService
    {
        /// <summary>
        /// A plain Subject keeps no value, so a new subscriber hears nothing until the cached
        /// result next flips.
        /// </summary>
        private readonly Subject<bool> canExecuteSubject = new();
        private readonly IDeviceSelectionService deviceSelectionService;
        private readonly ICameraSelectionService cameraSelectionService;
        private readonly IConfigurationStatusService configurationStatusService;
        private readonly IDeviceStatusService deviceStatusService;
        private readonly ICommandManagerService commandManagerService;
        private readonly IDispatcherService dispatcherService;
        /// <summary>
        /// These four subscriptions are created once in the constructor and ended in Dispose.
        /// </summary>
        private readonly IDisposable connectionStatusSubscription;
        private readonly IDisposable configurationStatusSubscription;
        private readonly IDisposable deviceSelectionSubscription;
        private readonly IDisposable cameraSelectionSubscription;
        /// <summary>
        /// Each default predicate accepts everything, so until something is registered only the
        /// device status and the stored configuration status decide.
        /// </summary>
        private Predicate<DeviceConfigurationStatusNotification> deviceStatusPredicate
            = _ => true;
        private Predicate<CameraConfigurationStatusNotification> cameraStatusPredicate
            = _ => true;
        private Func<Task<bool>> customPredicate
            = () => Task.FromResult(true);
        /// <summary>
        /// The cached result starts false and stays false until an evaluation runs and returns
        /// true.
        /// </summary>
        private bool canExecute;
        /// <summary>
        /// This subscription is replaced on every camera selection change and stays null while no
        /// camera has been selected.
        /// </summary>
        private IDisposable? cameraConfigurationStatusSubscription;

        public DeviceCommandService(
            IDeviceSelectionService deviceSelectionService,
            ICameraSelectionService cameraSelectionService,
            IConfigurationStatusService configurationStatusService,
            IDeviceStatusService deviceStatusService,
            IDeviceSelectionNotifier deviceSelectionNotifier,
            ICommandManagerService commandManagerService,
            IDispatcherService dispatcherService)
        {
            this.deviceSelectionService = deviceSelectionService;
            this.cameraSelectionService = cameraSelectionService;
            this.configurationStatusService = configurationStatusService;
            this.deviceStatusService = deviceStatusService;
            this.commandManagerService = commandManagerService;
            this.dispatcherService = dispatcherService;

            // Status changes of devices other than the selected one are filtered out, so they
            // cause no evaluation.
            connectionStatusSubscription = deviceStatusService.StatusChanged
                .Where(IsSelectedSerialNumber)
                .Subscribe(_ => dispatcherService.DispatchOnUIThreadAsync(
                    RunExecuteActionAsync).FailOnFaulted());

            configurationStatusSubscription = configurationStatusService.DeviceStatusChanged
                .Where(IsSelectedSerialNumber)
                .Subscribe(_ => dispatcherService.DispatchOnUIThreadAsync(
                    RunExecuteActionAsync).FailOnFaulted());

            // Selection changes are not filtered, because the selection itself is what changed.
            deviceSelectionSubscription = deviceSelectionNotifier.DeviceSelectionChange.Subscribe(
                _ => dispatcherService.DispatchOnUIThreadAsync(
                    RunExecuteActionAsync).FailOnFaulted());

            // A camera selection change re-targets the configuration subscription and
            // re-evaluates.
            cameraSelectionSubscription = cameraSelectionService.SelectedCameraChanged.Subscribe(
                HandleCameraSelectionChanged);
        }

        public IObservable<bool> CanExecuteChanged
            => canExecuteSubject;

        public bool CanExecute()
            => canExecute;


        /// <summary>
        /// This replaces any earlier predicate and starts no evaluation, so it first takes effect
        /// at the next notification; it returns this so registrations can be chained.
        /// </summary>
        public IDeviceCommandService RegisterDevicePredicate(
            Predicate<DeviceConfigurationStatusNotification> deviceStatus)
        {
            deviceStatusPredicate = deviceStatus;
            return this;
        }

        public IDeviceCommandService RegisterCameraPredicate(
            Predicate<CameraConfigurationStatusNotification> cameraStatus)
        {
            cameraStatusPredicate = cameraStatus;
            return this;
        }

        public IDeviceCommandService RegisterCustomPredicate(Func<Task<bool>> predicate)
        {
            customPredicate = predicate;
            return this;
        }

        public void Dispose()
        {
            connectionStatusSubscription?.Dispose();
            configurationStatusSubscription?.Dispose();
            deviceSelectionSubscription?.Dispose();
            cameraSelectionSubscription?.Dispose();
            canExecuteSubject.Dispose();
            cameraConfigurationStatusSubscription?.Dispose();
        }

        /// <summary>
        /// The cached value and the notifications change only when the new result differs, so an
        /// evaluation that returns the same result is silent.
        /// </summary>
        private async Task RunExecuteActionAsync()
        {
            var isChanged = false;

            var executeStatus = await EvaluateCanExecuteAsync();

            if (executeStatus != canExecute)
            {
                isChanged = true;
                canExecute = executeStatus;
                // Commands are requeried before subscribers are told, so both see the updated
                // cached value.
                commandManagerService.InvalidateRequerySuggested();
            }

            if (isChanged)
            {
                canExecuteSubject.OnNext(executeStatus);
            }
        }

        private Task<bool> EvaluateCanExecuteAsync()
        {
            return Log.Context(async () =>
            {
                // With no selected device the result is false without touching any predicate.
                if (deviceSelectionService.TryGet(out SerialNumber selectedSerialNumber))
                {
                    // A selected camera takes precedence; the device-only path is used only when
                    // the selected camera id is CameraId.None.
                    var executable =
                        cameraSelectionService.SelectedCameraId != CameraId.None
                        ? CanExecuteForCamera((string)selectedSerialNumber!, cameraSelectionService.SelectedCameraId)
                        : CanExecuteForDevice((string)selectedSerialNumber!);

                    if (executable)
                    {
                        // The custom predicate runs only after the built-in check passed, so it is
                        // skipped, for example, whenever the device status is not Ok.
                        executable = await customPredicate();
                    }

                    Log.Trace($"CanExecute for {selectedSerialNumber}: {executable}");
                    return executable;
                }
                else
                {
                    return false;
                }
            });
        }

        private bool CanExecuteForDevice(string selectedSerialNumber)
        {
            if (!IsDeviceStatusValid((SerialNumber)selectedSerialNumber))
            {
                return false;
            }
            
            var hasDeviceStatus = configurationStatusService.TryGetCurrentStatus(
                (SerialNumber)selectedSerialNumber,
                out var deviceConfigurationStatus);
            // When no configuration status is stored for the device, this counts as a pass:
            // hasDeviceStatus false gives true without calling the predicate.
            var isDevicePredicateValid = !hasDeviceStatus ||
                deviceStatusPredicate(deviceConfigurationStatus!);
            
            Log.Trace(string.Format(
                CultureInfo.InvariantCulture,
                "CanExecute: {0} with device status for {1}. {2}.",
                isDevicePredicateValid,
                selectedSerialNumber,
                hasDeviceStatus ? deviceConfigurationStatus!.ToString() : "No status available"));

            return isDevicePredicateValid;
        }

        private bool CanExecuteForCamera(string selectedSerialNumber, CameraId cameraId)
        {
            if (!IsDeviceStatusValid((SerialNumber)selectedSerialNumber))
            {
                return false;
            }

            var cameraConfigurationStatus =
                configurationStatusService.TryGetCurrentStatus(cameraId);

            // Unlike the device path, a camera with no known configuration status disables the
            // command.
            if (cameraConfigurationStatus == null)
            {
                return false;
            }

            var isCameraPredicateValid = cameraStatusPredicate(cameraConfigurationStatus);

            Log.Trace($"CanExecute: {isCameraPredicateValid} for {selectedSerialNumber}" +
                $" with status {cameraConfigurationStatus}.");


            // This returns the camera predicate's result unchanged.
            return isCameraPredicateValid is false ? false : true;
        }

        /// <summary>
        /// Only Ok counts. Every other device status disables the command.
        /// </summary>
        private bool IsDeviceStatusValid(SerialNumber serialNumber)
        {
            if (deviceStatusService.GetStatus(serialNumber) ==
                DeviceStatus.Ok)
            {
                return true;
            }

            Log.Trace($"Invalid device status for {serialNumber}.");
            return false;
        }

        /// <summary>
        /// One overload exists for each notification type, so both status streams can share the
        /// selected-device filter.
        /// </summary>
        private bool IsSelectedSerialNumber(DeviceStatusChangedNotification notification)
        {
            return deviceSelectionService.TryGet(out SerialNumber selectedSerialNumber) &&
                selectedSerialNumber == notification.SerialNumber;
        }

        private bool IsSelectedSerialNumber(DeviceConfigurationStatusNotification notification)
        {
            return deviceSelectionService.TryGet(out SerialNumber selectedSerialNumber) &&
                selectedSerialNumber == notification.SerialNumber;
        }

        private void HandleCameraSelectionChanged(CameraId cameraId)
        {
            // The previous camera's subscription is ended first, so its events no longer trigger
            // evaluations. Re-evaluation is dispatched even when the new id is None, so the
            // command falls back to the device-only check.
            cameraConfigurationStatusSubscription?.Dispose();
            dispatcherService.DispatchOnUIThreadAsync(
                RunExecuteActionAsync).FailOnFaulted();

            if (cameraId == CameraId.None)
            {
                return;
            }

            // The captured cameraId keeps this subscription limited to the camera selected at this
            // moment.
            cameraConfigurationStatusSubscription = configurationStatusService
                .CameraConfigurationStatusChanged
                .Where(n => n.CameraId == cameraId)
                .Subscribe(_ => dispatcherService.DispatchOnUIThreadAsync(
                    RunExecuteActionAsync).FailOnFaulted());
        }
    }
}
