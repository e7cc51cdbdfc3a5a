/*
 * Immutable message published through the mediator when a linked view mode collection changes its
 * mode. It carries the camera, the area and the new mode, and the constructor rejects a blank area
 * identifier.
 */
namespace CameraCompanion.Media.ViewModes.Private
{
    using Telvonex.Core.Contracts;

    using CameraCompanion.Cameras;
    using global::Common.Mediating;

    internal class ViewModeChangedData : IMediatorData
    {
        public ViewModeChangedData(CameraId cameraId, string areaIdentifier, ViewMode newViewMode)
        {
            Parameter.RequiresNotNullOrWhiteSpace(areaIdentifier);

            CameraId = cameraId;
            AreaIdentifier = areaIdentifier;
            NewViewMode = newViewMode;
        }

        public CameraId CameraId { get; }

        public string AreaIdentifier { get; }

        public ViewMode NewViewMode { get; }
    }
}
