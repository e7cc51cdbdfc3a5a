using System.Collections.Immutable;

namespace CameraCompanion.Cameras.CameraSortOrder
{
    internal interface ICameraSortOrderStore
    {
        IImmutableList<CameraId> SortedCameraIds { get; }

        void SetCameraSortOrder(IImmutableList<CameraId> orderedCameraIds);
    }
}
