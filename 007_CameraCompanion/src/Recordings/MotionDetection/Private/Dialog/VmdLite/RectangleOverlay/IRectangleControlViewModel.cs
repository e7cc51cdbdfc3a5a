using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Recordings.MotionDetection.Private.Dialog.VmdLite.RectangleOverlay
{
    /// <summary>
    /// One draggable rectangle in the overlay, held both as on-screen size and position and as a
    /// percentage Rect.
    /// </summary>
    internal interface IRectangleControlViewModel : IViewModelBase, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        double Height { get; set; }

        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        double Width { get; set; }

        /// <summary>
        /// Gets or sets the top left corner y position.
        /// </summary>
        double Top { get; set; }

        /// <summary>
        /// Gets or sets the top left corner x position.
        /// </summary>
        double Left { get; set; }

        /// <summary>
        /// Gets a value representing the scaled geometry of the rectangle.
        /// </summary>
        Geometry Geometry { get; }

        /// <summary>
        /// Gets or sets a value telling if the rectangle is visible.
        /// </summary>
        bool RectangleIsVisible { get; set; }

        /// <summary>
        /// Gets a value describing the actual rectangle in percent.
        /// </summary>
        Rect Rectangle { get; }

        /// <summary>
        /// Change the rectangle dimension to keep it within bounds and overlaying the video display.
        /// </summary>
        /// <param name="widthScale">The width scale.</param>
        /// <param name="heightScale">The height scale.</param>
        void Scale(double widthScale, double heightScale);
    }
}
