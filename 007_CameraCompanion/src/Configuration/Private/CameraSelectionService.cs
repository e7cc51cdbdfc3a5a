/*
 * Keeps the selected camera and keeps it in step with the device selection. The selection lives in
 * a BehaviorSubject that starts at CameraId.None, so subscribers to SelectedCameraChanged get the
 * current value at once. SelectCamera emits only on a real change, then publishes the serial
 * number of the camera's device. When the device selection changes to a device that has no
 * cameras, the camera selection is cleared back to None.
 */
using System;
using System.Linq;
using System.Reactive.Subjects;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Threading;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration.NonCameraDevice;

namespace CameraCompanion.Configuration.Private
{
	[SingleInstance]
	internal class CameraSelectionService : IDisposable, ICameraSelectionService
	{
		private readonly IDeviceSelectionPublisher deviceSelectionPublisher;
		private readonly ICameraService cameraService;
		private readonly BehaviorSubject<CameraId> selectedCameraSubject = new BehaviorSubject<CameraId>(CameraId.None);

		public CameraSelectionService(IDeviceSelectionPublisher deviceSelectionPublisher, IDeviceSelectionNotifier deviceSelectionNotifier,
			ICameraService cameraService)
		{
			this.deviceSelectionPublisher = deviceSelectionPublisher;
			this.cameraService = cameraService;
			deviceSelectionNotifier.DeviceSelectionChange.Subscribe(n =>
			{
				if (!cameraService.GetCamerasForDevice(n.SerialNumber).Any())
				{
					selectedCameraSubject.OnNext(CameraId.None);
				}
			});
		}

		public CameraId SelectedCameraId => selectedCameraSubject.Value;

		public IObservable<CameraId> SelectedCameraChanged => selectedCameraSubject;

		public void SelectCamera(CameraId cameraId)
		{
			if (cameraId != selectedCameraSubject.Value)
			{
				selectedCameraSubject.OnNext(cameraId);
			}

			// This runs even when the id did not change. An id with no known device, such as None,
			// publishes SerialNumber.Empty.
			deviceSelectionPublisher.NotifySelectionChange(cameraService.TryGetDevice(cameraId, out var d) ? d.SerialNumber : global::Common.SerialNumber.Empty);
		}
		
		public void Dispose()
		{
			selectedCameraSubject.Dispose();
		}
	}
}
