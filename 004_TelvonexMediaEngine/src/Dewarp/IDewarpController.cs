namespace Telvonex.MediaEngine.Dewarp
{
    using System;
    using System.Windows;

    /// <summary>
    /// Pans, tilts and zooms the dewarped view of a fisheye stream. Points are in render surface
    /// pixels.
    /// </summary>
    public interface IDewarpController : IDisposable
    {
        /// <summary>
        /// Zooms in for a positive delta and out for a negative one; 120 is one mouse wheel notch.
        /// </summary>
        void Zoom(int delta, Point center);

        void EnterDragState(Point point);

        void Drag(Point point);

        void ExitDragState(Point point);
    }
}
