/*
 * Ties an IDisposable's lifetime to a camera, keyed by its CameraId.
 */
using System;

namespace CameraCompanion.Cameras.CollectionChanges
{
    public interface IDisposer
    {
        void DisposeWhenCameraIsRemoved(IDisposable disposable, CameraId cameraId);
    }
}
