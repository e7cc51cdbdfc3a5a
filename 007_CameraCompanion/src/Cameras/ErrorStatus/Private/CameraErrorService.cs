/*
 * Publishes camera errors to subscribers of CameraError, either converted from reported exceptions
 * or passed in directly as validation errors. The device status service decides whether an
 * exception is treated as a lost connection.
 */
using System;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.Devices.Status;
using JetBrains.Annotations;
using System.Reactive.Subjects;
using Telvonex.Core;
using CameraCompanion.Testing.Attributes;

namespace CameraCompanion.Cameras.ErrorStatus.Private
{
    [SingleInstance]
    [UsedImplicitly]
    [ExcludeCodeCoverage]
    [AccessedThroughDependencyInjection]
    internal class CameraErrorService : IDisposable, ICameraErrorService
    {
        [NotNull]
        private readonly IDeviceStatusService deviceStatusService;

        [NotNull]
        private readonly Subject<ICameraError> cameraErrorSubject = new Subject<ICameraError>();

        public CameraErrorService([NotNull] IDeviceStatusService deviceStatusService)
        {
            this.deviceStatusService = deviceStatusService;
        }

        public IObservable<ICameraError> CameraError => cameraErrorSubject;

        public void ReportError([NotNull] Camera camera, [NotNull] Exception exception)
        {
            Parameter.RequiresNotNull(camera);
            Parameter.RequiresNotNull(exception);

            // A device with no contact is reported as NoContactError whatever the exception was,
            // and nothing is logged on that path.
            if (deviceStatusService.GetStatus(camera.SerialNumber) == DeviceStatus.NoContact)
            {
                cameraErrorSubject.OnNext(new NoContactError(camera));
                return;
            }

            Log.Warn("Error occurred for camera {0}, {1}", camera, exception);
            // Only exceptions the converter recognises become published errors. Any other
            // exception is passed to Rethrow instead.
            if (!CameraExceptionConverter.TryGetCameraError(camera, exception, out var cameraError))
            {
                exception.Rethrow();
            }

            cameraErrorSubject.OnNext(cameraError);
        }

        public void ReportValidationError(ICameraError cameraError)
        {
            // Validation errors skip both the device-status check and the log.
            cameraErrorSubject.OnNext(cameraError);
        }

        public void Dispose()
        {
            // After disposal, reporting any error makes the subject throw ObjectDisposedException.
            cameraErrorSubject.Dispose();
        }
    }
}
