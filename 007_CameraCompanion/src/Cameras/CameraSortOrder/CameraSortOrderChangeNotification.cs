/*
 * Immutable message that CameraSortOrderStore publishes, carrying the complete camera id order in
 * force after a change.
 */
using System.Collections.Immutable;

namespace CameraCompanion.Cameras.CameraSortOrder
{
    internal sealed class CameraSortOrderChangeNotification
    {
        public CameraSortOrderChangeNotification(IImmutableList<CameraId> sortedCameraIds)
        {
            this.SortedCameraIds = sortedCameraIds;
        }

        public IImmutableList<CameraId> SortedCameraIds { get; }
    }
}
