/*
 * Loads and saves full-screen split layouts. It gives the default grid size, the cameras for a
 * rows-by-columns grid, and saves the cameras placed in a grid.
 */
using System.Collections.Generic;
using CameraCompanion.Cameras;

namespace CameraCompanion.LiveView.FullScreen.Private
{
    /// <summary>
    /// Implemented by FullScreenSettingsService.
    /// </summary>
    internal interface IFullScreenSettingsService
    {
        uint DefaultSplitRows { get; }

        uint DefaultSplitColumns { get; }

        IEnumerable<Camera> GetCameras(uint rows, uint columns);

        void SaveSplitConfiguration(IEnumerable<Camera> cameras, uint rows, uint columns);
    }
}
