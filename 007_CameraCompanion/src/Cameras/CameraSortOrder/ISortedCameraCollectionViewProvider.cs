/*
 * Declares how a list of cameras, constrained to ISortableCamera, is turned into an
 * ICollectionView for sorted display.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace CameraCompanion.Cameras.CameraSortOrder
{
    internal interface ISortedCameraCollectionViewProvider
    {
        ICollectionView CreateCollectionView<T>(System.Collections.Generic.IList<T> cameraCollection)
            where T : ISortableCamera;
    }
}
