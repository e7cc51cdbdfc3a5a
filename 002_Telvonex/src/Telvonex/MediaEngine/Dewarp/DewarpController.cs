using System.Windows;
using Telvonex.Core.Logging;
using MediaEngine_Intermediate_DirectShow;

namespace Telvonex.MediaEngine.Dewarp
{
    /// <summary>
    /// Steers the dewarped view through the graph's dewarp control: dragging turns the view so the
    /// picture follows the pointer, the wheel narrows or widens the field of view. Native code
    /// checks the ranges. After Dispose every call does nothing.
    /// </summary>
    internal class DewarpController : IDewarpController
    {
        /// <summary>
        /// Degrees the field of view changes by per mouse wheel notch (a delta of 120).
        /// </summary>
        private const double ZoomDegreesPerNotch = 5.0;

        private readonly DirectShowBridge directShowBridge;
        private readonly DewarpPtzControlProxyBridge dewarpControl;
        private Point? lastDragPoint;
        private bool isDisposed;

        public DewarpController(DirectShowBridge directShowBridge, DewarpConfiguration configuration)
        {
            this.directShowBridge = directShowBridge;
            this.dewarpControl = directShowBridge.GetVideoTransformProxyBridge();

            var initialState = configuration.InitialPtzState;
            this.dewarpControl.Pan = initialState.Pan;
            this.dewarpControl.Tilt = initialState.Tilt;
            this.dewarpControl.FieldOfView = initialState.FieldOfView;
            this.dewarpControl.EffectLevel = initialState.EffectLevel;
        }

        public void Zoom(int delta, Point center)
        {
            if (this.isDisposed)
            {
                return;
            }

            this.dewarpControl.FieldOfView -= delta / 120.0 * ZoomDegreesPerNotch;
            this.dewarpControl.RedrawFrame();
        }

        public void EnterDragState(Point point)
        {
            this.lastDragPoint = point;
        }

        /// <summary>
        /// Dragging across the whole picture turns the view by its field of view.
        /// </summary>
        public void Drag(Point point)
        {
            if (this.isDisposed || this.lastDragPoint == null)
            {
                return;
            }

            var width = this.directShowBridge.GetRenderedVideoSize().Width;
            if (width > 0)
            {
                var degreesPerPixel = this.dewarpControl.FieldOfView / width;
                this.dewarpControl.Pan -= (point.X - this.lastDragPoint.Value.X) * degreesPerPixel;
                this.dewarpControl.Tilt += (point.Y - this.lastDragPoint.Value.Y) * degreesPerPixel;
                this.dewarpControl.RedrawFrame();
            }

            this.lastDragPoint = point;
        }

        public void ExitDragState(Point point)
        {
            this.Drag(point);
            this.lastDragPoint = null;
        }

        public void Dispose()
        {
            Log.Debug("Disposing");
            this.isDisposed = true;
        }
    }
}
