/*
 * Runs an ordered list of configuration operations against one camera or a whole device. While the
 * operations run, it holds a lock over that device's keys and passes a cancellation token created
 * for its serial number. The public overloads fill in defaults (the error dialog, post-validation
 * on) and lead into two ConfigureAsync paths, one for cameras and one for devices. Both paths run
 * through RunOperationsAsync, which publishes progress notifications before each operation and can
 * then validate the result. A handled failure is reported, passed to the caller's error action and
 * returned as false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.ErrorStatus;
using CameraCompanion.Cameras.Status;
using CameraCompanion.Configuration.Validators;
using CameraCompanion.Devices;
using CameraCompanion.Devices.CollectionChanges;
using CameraCompanion.Devices.Status;
using CameraCompanion.Telemetry;
using Common;
using Common.Telemetry;

namespace CameraCompanion.Configuration.Operations.Private
{
    [SingleInstance]
    internal class ConfigurationService : IConfigurationService
    {
        private readonly IConfigurationStatusService configurationStatusService;
        private readonly ICameraErrorService cameraErrorService;
        private readonly IConfigurationLocker<string> configurationLocker;
        private readonly ICameraService cameraService;
        private readonly IConfigurationErrorHandler configurationErrorHandler;
        private readonly IDeviceStatusService deviceStatusService;
        private readonly IValidatorService validatorService;
        private readonly IDeviceFactory deviceFactory;
        private readonly ISiteInformationTracker siteInformationTracker;
        private readonly IDeviceService deviceService;
        private readonly IRemovingCancellationProvider removingCancellationProvider;

        public ConfigurationService(
            IConfigurationStatusService configurationStatusService,
            ICameraErrorService cameraErrorService,
            IConfigurationLocker<string> configurationLocker,
            ICameraService cameraService,
            IConfigurationErrorHandler configurationErrorHandler, 
            IDeviceStatusService deviceStatusService, 
            IValidatorService validatorService, 
            IDeviceFactory deviceFactory,
            ISiteInformationTracker siteInformationTracker,
            IDeviceService deviceService,
            IRemovingCancellationProvider removingCancellationProvider)
        {
            this.cameraService = cameraService;
            this.cameraErrorService = cameraErrorService;
            this.configurationStatusService = configurationStatusService;
            this.configurationLocker = configurationLocker;
            this.configurationErrorHandler = configurationErrorHandler;
            this.deviceStatusService = deviceStatusService;
            this.validatorService = validatorService;
            this.deviceService = deviceService;
            this.removingCancellationProvider = removingCancellationProvider;
            this.deviceFactory = deviceFactory;
            this.siteInformationTracker = siteInformationTracker;
        }

        /// <summary>
        /// Uses the error handler's dialog as the failure reaction. The result is true when all
        /// operations ran and false after a handled failure.
        /// </summary>
        public Task<bool> ConfigureCameraAsync(Camera camera, params ICameraOperation[] operations)
        {
            Parameter.RequiresNotNull(camera);

            return this.ConfigureCameraAsync(
                camera,
                this.configurationErrorHandler.ShowErrorDialog,
                operations);
        }

        public Task<bool> ConfigureCameraAsync(Camera camera, Action<IEnumerable<Camera>> onConfigurationErrorAction, params ICameraOperation[] cameraOperationsToExecute)
        {
            Parameter.RequiresNotNull(camera);

            // The camera is both the source of keys and cancellation and the subject passed to
            // every operation.
            return this.ConfigureAsync(
                camera,
                camera,
                onConfigurationErrorAction,
                cameraOperationsToExecute);
        }

        public Task<bool> ConfigureDeviceAsync(SerialNumber serialNumber, params IDeviceOperation[] deviceOperationsToExecute)
        {
            // Resolves to the overload with an explicit postValidation argument, which also
            // performs the serial number check.
            return this.ConfigureDeviceAsync(
                serialNumber,
                postValidation: true,
                this.configurationErrorHandler.ShowErrorDialog,
                deviceOperationsToExecute);
        }

        /// <summary>
        /// Same as the next overload, with post-validation fixed to true.
        /// </summary>
        public Task<bool> ConfigureDeviceAsync(SerialNumber serialNumber, Action<SerialNumber> onConfigurationErrorAction, params IDeviceOperation[] deviceOperationsToExecute)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);

            return this.ConfigureAsync(
                serialNumber,
                postValidation: true,
                onConfigurationErrorAction,
                deviceOperationsToExecute.ToList());
        }

        /// <summary>
        /// With postValidation false, the validator is not called after the operations finish.
        /// </summary>
        public Task<bool> ConfigureDeviceAsync(SerialNumber serialNumber, bool postValidation, Action<SerialNumber> onConfigurationErrorAction, params IDeviceOperation[] deviceOperationsToExecute)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);

            return this.ConfigureAsync(
                serialNumber,
                postValidation,
                onConfigurationErrorAction,
                deviceOperationsToExecute.ToList());
        }

        private async Task<bool> ConfigureAsync<T>(
            Camera camera,
            T operationSubject,
            Action<IEnumerable<Camera>> onConfigurationErrorAction,
            IEnumerable<IOperation<T>> operations)
        {
            // Materialized once, so the check below and the lock wait use the same snapshot of
            // keys.
            IEnumerable<string> keys = this.GetKeys(camera.SerialNumber).ToArray();
            Device device = this.deviceFactory.Create(camera.SerialNumber);

            if (!keys.Any())
            {
                Log.Warn($"No keys found for {device}. Aborting operation.");
            }

            // The token from the cancellation provider for this serial number governs both the
            // lock wait and the operations. Both the source and the lock are disposed on leaving
            // the block, in reverse order.
            using (var cts = this.removingCancellationProvider.Create(camera.SerialNumber))
            using (await this.configurationLocker.LockAsync(keys, cts.Token))
            {
                try
                {
                    // A camera run always reports isConfiguringDevice as false and always
                    // validates afterwards.
                    await Log.Context(() => this.RunConfigureOperationsAsync(
                        camera.Id,
                        camera.SerialNumber,
                        operationSubject,
                        isConfiguringDevice: false,
                        true,
                        operations,
                        cts.Token));
                    return true;
                }
                catch (Exception e)
                {
                    // Any exception thrown while running, cancellation included, becomes false
                    // here. Exceptions from waiting for the lock happen outside the try block and
                    // reach the caller. The error action receives a one-element sequence holding
                    // this camera.
                    await this.TrackErrorAsync(camera, e);
                    onConfigurationErrorAction.Invoke(Enumerable.Repeat(camera, 1));
                    return false;
                }
            }
        }

        private async Task TrackErrorAsync(Camera camera, Exception e)
        {
            if (e is NoContactException || e is InvalidCredentialsException)
            {
                // Don't track these as site issues
                return;
            }
            
            // The device's current status and the exception message are sent to site telemetry for
            // the camera.
            var status = this.deviceStatusService.GetStatus(camera.SerialNumber);
            var trackData = TrackData.Create().AddErrorMessage(status.ToInvariantString()).AddExceptionMessage(e.Message);
            
            await this.siteInformationTracker.TrackCameraErrorInformationAsync(camera, trackData);
        }
        
        private async Task<bool> ConfigureAsync(SerialNumber serialNumber, bool postValidation, Action<SerialNumber> onConfigurationErrorAction, IEnumerable<IOperation<Device>> operations)
        {
            IEnumerable<string> keys = this.GetKeys(serialNumber).ToArray();
            Device device = this.deviceFactory.Create(serialNumber);

            if (!keys.Any())
            {
                Log.Warn($"No keys found for {device}. Aborting operation.");
            }

            // Read before locking. It is used to choose the camera id for notifications and to
            // report a failure to every camera of the device.
            var camerasForDevice = this.cameraService.GetCamerasForDevice(serialNumber);

            using (var cts = this.removingCancellationProvider.Create(serialNumber))
            using (await this.configurationLocker.LockAsync(keys, cts.Token))
            {
                try
                {
                    // Checked after the lock is acquired, so a device that left the session while
                    // this call waited runs nothing. It returns false without invoking the error
                    // action.
                    if (!this.deviceService.IsSerialNumberInSession(serialNumber))
                    {
                        Log.Info($"Device {serialNumber} not in site. Ignoring queued operations.");
                        return false;
                    }

                    await Log.Context(() => this.RunConfigureOperationsAsync(
                        camerasForDevice.Any() ? camerasForDevice.First().Id : CameraId.None,
                        serialNumber,
                        device,
                        isConfiguringDevice: true,
                        postValidation,
                        operations,
                        cts.Token));
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    if (camerasForDevice.Any())
                    {
                        this.ReportCameraError(camerasForDevice, e);
                    }

                    this.NotifyStatusChanged(new DeviceConfigurationStatusNotification(
                        serialNumber,
                        new List<OperationState>(),
                        e));
                    
                    onConfigurationErrorAction.Invoke(serialNumber);
                    return false;
                }
            }

            // Reached only when the operations and validation finished; both early false returns
            // skip it.
            return true;
        }

        private void ReportCameraError(IEnumerable<Camera> cameras, Exception e)
        {
            foreach (var camera in cameras)
            {
                this.cameraErrorService.ReportError(camera, e);
            }
        }

        private Task RunConfigureOperationsAsync<T>(
            CameraId cameraId,
            SerialNumber serialNumber,
            T operationSubject,
            bool isConfiguringDevice,
            bool postValidation,
            IEnumerable<IOperation<T>> operations,
            CancellationToken ct)
        {
            return this.RunOperationsAsync(
                operationSubject,
                cameraId,
                serialNumber,
                isConfiguringDevice,
                postValidation,
                operations,
                ct);
        }

        private async Task RunOperationsAsync<T>(
            T subject,
            CameraId cameraId,
            SerialNumber serialNumber,
            bool isConfiguringDevice,
            bool postValidation,
            IEnumerable<IOperation<T>> operations,
            CancellationToken ct)
        {
            // Keyed by operation instance, so passing the same operation object twice throws
            // ArgumentException before anything runs. The operation sequence is enumerated several
            // times; the callers pass an array or list.
            var operationStates = operations.ToDictionary(
                operation => operation,
                operation => new OperationState(operation.Description, OperationStatus.NotStarted));

            var notification = new CameraConfigurationStatusNotification(
                cameraId,
                operationStates.Values,
                isConfiguringDevice);
            
            var deviceNotification = new DeviceConfigurationStatusNotification(serialNumber, operationStates.Values);

            try
            {
                Log.Info("Preparing to run operations on {0}, IsDeviceOperation: {1} Operation: {2}", notification.CameraId, notification.IsConfiguringDevice, string.Join(",", operations));
            
                // Example with operations A, B, C: before A runs, the states Ongoing, NotStarted,
                // NotStarted are published. Before B runs, Completed, Ongoing, NotStarted are
                // published. The final Completed state of C is not published here.
                foreach (var operation in operations)
                {
                    var operationState = operationStates[operation];
                    operationState.UpdateStatus(OperationStatus.Ongoing);
                    Log.Info($"Running operation {operation} on " + (cameraId != CameraId.None ? cameraId.ToString() : serialNumber.ToString()));

                    // A camera notification is sent only when a camera id exists, while the device
                    // notification is always sent. NotifyStatusChanged repeats the same camera
                    // check.
                    if (cameraId != CameraId.None)
                    {
                        this.NotifyStatusChanged(notification);
                    }
                    this.NotifyStatusChanged(deviceNotification);
                
                    // If an operation throws, its state stays Ongoing and later ones stay
                    // NotStarted. The finally block still logs, and validation is skipped because
                    // the exception leaves the method.
                    await operation.RunAsync(subject, ct);
                    operationState.UpdateStatus(OperationStatus.Completed);

                    Log.Info($"Completed operation {operation} on {cameraId}");
                }
            }
            finally
            {
               Log.Debug("Completed operations on {0}, IsDeviceOperation: {1} Operation: {2}", notification.CameraId, notification.IsConfiguringDevice, string.Join(",", operations)); 
            }

            // Runs only after every operation completed. For a device with no cameras,
            // CameraId.None is passed along.
            if (postValidation)
            {
                await this.validatorService.ValidateConfigurationAsync(serialNumber, cameraId, isConfiguringDevice);
            }
        }

        private void NotifyStatusChanged(CameraConfigurationStatusNotification notification)
        {
            if (notification.CameraId != CameraId.None)
            {
                this.configurationStatusService.NotifyStatus(notification);
            }
        }

        private void NotifyStatusChanged(DeviceConfigurationStatusNotification notification)
        {
            this.configurationStatusService.NotifyStatus(notification);
        }

        /// <summary>
        /// Lock keys are the device's camera ids, or the serial number itself when no camera
        /// belongs to the device. Two cameras give two keys; none gives one key. The set is
        /// therefore never empty, and a camera run and a device run on a device with cameras
        /// contend for the same keys.
        /// </summary>
        private IEnumerable<string> GetKeys(SerialNumber serialNumber)
        {
            var cameraKeys = this.cameraService.GetCamerasForDevice(serialNumber).Select(c => GetKey(c.Id));
            return cameraKeys.Any() ? cameraKeys : new[] { serialNumber.ToString() };
        }

        private bool IsStillInSite(CameraId cameraId)
        {
            return this.cameraService.TryGetCamera(cameraId, out _);
        }

        private static string GetKey(CameraId cameraId)
        {
            return cameraId.ToString();
        }
    }
}
