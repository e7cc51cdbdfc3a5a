/*
 * Holds the selected CameraId, lets callers change it, and publishes each change as an IObservable
 * stream.
 */
using System;
using CameraCompanion.Cameras;

namespace CameraCompanion.Configuration
{
    /// <summary>
    /// Implemented by CameraSelectionService.
    /// </summary>
    internal interface ICameraSelectionService
    {
        CameraId SelectedCameraId { get; }

        IObservable<CameraId> SelectedCameraChanged { get; }

        void SelectCamera(CameraId cameraId);
    }
}
