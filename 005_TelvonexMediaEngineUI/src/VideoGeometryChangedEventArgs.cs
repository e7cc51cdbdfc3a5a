/*
 * Reports a new video size for either a render surface or a snapshot. Each constructor sets one
 * identifier, so the other is left null or Guid.Empty.
 */
using System;
using System.Windows;
using Telvonex.MediaEngine.Services.Rendering;

namespace Telvonex.MediaEngine.UI
{
    public class VideoGeometryChangedEventArgs : EventArgs
    {
        public VideoGeometryChangedEventArgs(
            RenderSurfaceId surfaceId,
            Size newSize)
        {
            SurfaceId = surfaceId;
            NewSize = newSize;
        }

        public VideoGeometryChangedEventArgs(
            Guid snapshotId,
            Size newSize)
        {
            SnapshotId = snapshotId;
            NewSize = newSize;
        }

        public RenderSurfaceId SurfaceId { get; }

        public Guid SnapshotId { get; }

        public Size NewSize { get; }
    }
}
