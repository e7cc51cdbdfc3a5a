/*
 * Declares pan, tilt and zoom operations that act on a FrameworkElement, plus a ZoomTranslation
 * enum that each MoveTo call takes to pick its movement style. IsZoomedIn is read-only, while
 * StreamController is settable, so it can be assigned after construction. Initialize and
 * Uninitialize are declared as a pair.
 */
namespace CameraCompanion.Video.VideoViewModels.Private.Behaviors.Helpers
{
    using Telvonex.MediaEngine.Streaming;
    using System.Windows;

    internal interface IDigitalPtzService
    {
        IStreamController StreamController { get; set; }

        bool IsZoomedIn { get; }

        void ZoomOut(FrameworkElement element);

        void RestoreZoom();

        void ClampZoom(FrameworkElement element);

        void ZoomIn(FrameworkElement element);

        void ZoomCenter(FrameworkElement element, double zoomFactor);
        void Zoom(FrameworkElement element, Point position, double zoomFactor);
        void ZoomLinear(FrameworkElement element, Point position, double zoomFactor);

        void TiltUp(FrameworkElement element);
        void TiltDown(FrameworkElement element);
        void PanRight(FrameworkElement element);
        void PanLeft(FrameworkElement element);

        /// <summary>
        /// Tilt comes before pan here, the reverse of the method's name, so the two ints are easy
        /// to swap by mistake.
        /// </summary>
        void PanAndTilt(int tilt, int pan, FrameworkElement element);
        void Move(Vector movement, FrameworkElement element);
        /// <summary>
        /// The two MoveTo overloads differ only in the second argument, a float zoom value or a
        /// target Point; enforce defaults to false.
        /// </summary>
        void MoveTo(FrameworkElement element, float zoomValue, ZoomTranslation translation, bool enforce = false);
        void MoveTo(FrameworkElement element, Point position, ZoomTranslation translation, bool enforce = false);

        void Initialize();

        void Uninitialize();
    }

    internal enum ZoomTranslation
    {
        Bouncy,
        BellCurve
    }
}
