using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Recordings.MotionDetection.Private.Dialog.VmdLite.RectangleOverlay
{
    /// <summary>
    /// Overlay holding one include rectangle and a list of exclude rectangles drawn over the video.
    /// </summary>
    internal interface IRectOverlayControlViewModel : IViewModelBase, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the include area.
        /// </summary>
        IRectangleControlViewModel IncludeAreaViewModel { get; }

        /// <summary>
        /// Gets the exclude areas.
        /// </summary>
        IReadOnlyList<IRectangleControlViewModel> ExcludeAreaViewModels { get; }

        /// <summary>
        /// Gets the height.
        /// </summary>
        double Height { get; }

        /// <summary>
        /// Gets the width.
        /// </summary>
        double Width { get; }

        /// <summary>
        /// Gets or sets the number of excluded areas.
        /// </summary>
        int NumberOfExcludedAreas { get; set; }

        /// <summary>
        /// Replaces the include area and all exclude areas in one call.
        /// </summary>
        void InitializeDetectionAreas(Rect includeArea, IReadOnlyList<Rect> excludeAreas);
    }
}
