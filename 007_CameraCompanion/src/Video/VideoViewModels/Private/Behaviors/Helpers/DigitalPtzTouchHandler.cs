/*
 * Turns touches on an element into pan, zoom and move-to calls on the IDigitalPtzService.
 * Initialize hooks the element's touch events, Uninitialize unhooks them, and nothing happens
 * while IsEnabled is false. Down tracks up to two fingers, Move pans and zooms once motion leaves
 * a dead zone, and Up ends the gesture with ClampZoom or treats a lift with no drag or zoom as a
 * tap. The drag and zoom flags, the reference point, the baseline spacing and the ratios carry
 * over between events.
 */
namespace CameraCompanion.Video.VideoViewModels.Private.Behaviors.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;

    internal sealed class DigitalPtzTouchHandler
    {
        /// <summary>
        /// Change in finger spacing or position that must be exceeded before zooming or dragging
        /// starts; smaller jitter moves nothing.
        /// </summary>
        private const double ZoomDeadZoneSize = 5;
        /// <summary>
        /// Zoom uses the mean of at most this many recent spacing ratios, smoothing jumps between
        /// events.
        /// </summary>
        private const int ZoomLengthRatioSampleCount = 10;
        private readonly FrameworkElement associatedObject;
        private readonly IDigitalPtzService digitalPtzService;
        private double touchPointDisplacementLength;
        private Point lastDragPosition;
        private bool isDragging;
        private bool isZooming;
        private readonly Queue<double> zoomLengthRatio = new Queue<double>();
        /// <summary>
        /// Fingers tracked by touch device id; OnTouchDown never adds a third.
        /// </summary>
        private readonly Dictionary<int, TouchDevice> activeTouchDevices = new Dictionary<int, TouchDevice>();

        internal DigitalPtzTouchHandler(FrameworkElement associatedObject, IDigitalPtzService digitalPtzService)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(associatedObject);
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(digitalPtzService);

            this.associatedObject = associatedObject;
            this.digitalPtzService = digitalPtzService;
        }

        public bool IsEnabled { get; set; }

        public void Initialize()
        {
            this.associatedObject.TouchUp += this.OnTouchUp;
            this.associatedObject.TouchDown += this.OnTouchDown;
            this.associatedObject.TouchMove += this.OnTouchMove;
        }

        public void Uninitialize()
        {
            this.associatedObject.TouchUp -= this.OnTouchUp;
            this.associatedObject.TouchDown -= this.OnTouchDown;
            this.associatedObject.TouchMove -= this.OnTouchMove;
        }

        private void OnTouchUp(object sender, TouchEventArgs e)
        {
            // Touches that began while disabled or as a third finger were never tracked, so their
            // lifts are ignored.
            if (!this.IsEnabled || !this.activeTouchDevices.ContainsKey(e.TouchDevice.Id))
            {
                return;
            }

            this.activeTouchDevices.Remove(e.TouchDevice.Id);

            if (this.isDragging || this.isZooming)
            {
                // Lifting one of two fingers keeps the gesture going: the reference point moves to
                // the remaining finger, so the next move doesn't pan across the gap.
                if (this.activeTouchDevices.Count == 1)
                {
                    this.lastDragPosition = this.associatedObject.ConvertToAbsolutePosition(
                        this.activeTouchDevices.Last().Value.GetTouchPoint(this.associatedObject).Position);
                    return;
                }

                // Last finger lifted: the gesture ends and the service clamps the zoom.
                this.isDragging = false;
                this.isZooming = false;
                this.zoomLengthRatio.Clear();
                this.digitalPtzService.ClampZoom(this.associatedObject);
            }
            else
            {
                var clickPoint = e.GetTouchPoint(this.associatedObject).Position;

                // No drag or zoom started, so the lift counts as a tap and moves the view to that
                // point.
                this.digitalPtzService.MoveTo(this.associatedObject, clickPoint, ZoomTranslation.BellCurve, false);
            }
        }

        private void OnTouchDown(object sender, TouchEventArgs e)
        {
            if (!this.IsEnabled || this.activeTouchDevices.Count > 1)
            {
                return;
            }

            this.activeTouchDevices[e.TouchDevice.Id] = e.TouchDevice;

            if (this.activeTouchDevices.Count == 1)
            {
                this.lastDragPosition = this.associatedObject
                    .ConvertToAbsolutePosition(e.GetTouchPoint(this.associatedObject).Position);
            }
            else
            {
                var tkPoints = this.activeTouchDevices.ToList();

                var tkPoint1 = tkPoints[0].Value.GetTouchPoint(this.associatedObject).Position;
                var tkPoint2 = tkPoints[1].Value.GetTouchPoint(this.associatedObject).Position;

                var vector = new Vector(tkPoint2.X - tkPoint1.X, tkPoint2.Y - tkPoint1.Y);

                // With two fingers the reference is their midpoint, so fingers at (0,0) and
                // (100,40) give (50,20) and a baseline spacing of about 107.7.
                this.lastDragPosition = Vector.Add(0.5f * vector, tkPoint1);

                this.touchPointDisplacementLength = vector.Length;
            }
        }

        private void OnTouchMove(object sender, TouchEventArgs e)
        {
            if (!this.IsEnabled || !this.activeTouchDevices.ContainsKey(e.TouchDevice.Id))
            {
                return;
            }

            if (this.activeTouchDevices.Count < 1)
            {
                return;
            }

            // Position of the finger that moved; with two fingers down it is replaced by their
            // midpoint.
            var newPoint = this.associatedObject
                .ConvertToAbsolutePosition(e.GetTouchPoint(this.associatedObject).Position);
            Vector displacement;

            if (this.activeTouchDevices.Count > 1)
            {
                var tkPoints = this.activeTouchDevices.ToList();

                var tkPoint1 = tkPoints[0].Value.GetTouchPoint(this.associatedObject).Position;
                var tkPoint2 = tkPoints[1].Value.GetTouchPoint(this.associatedObject).Position;

                var vector = new Vector(tkPoint2.X - tkPoint1.X, tkPoint2.Y - tkPoint1.Y);
                var touchPointDisplacementLength = new Vector(tkPoint2.X - tkPoint1.X, tkPoint2.Y - tkPoint1.Y).Length;
                var touchPointLengthChange = touchPointDisplacementLength - this.touchPointDisplacementLength;

                // Ratio to the baseline, which changes only while zooming: a baseline of 100 with
                // moves to 103 then 108 queues 1.03 and 1.08, and the 8-unit change starts the
                // zoom.
                var ratio = touchPointDisplacementLength / this.touchPointDisplacementLength;

                this.zoomLengthRatio.Enqueue(ratio);
                if (this.zoomLengthRatio.Count > ZoomLengthRatioSampleCount)
                {
                    this.zoomLengthRatio.Dequeue();
                }

                if (Math.Abs(touchPointLengthChange) > ZoomDeadZoneSize)
                {
                    this.isZooming = true;
                }

                newPoint = Vector.Add(0.5f * vector, tkPoint1);
                if (this.isZooming)
                {
                    this.touchPointDisplacementLength = touchPointDisplacementLength;

                    // In that example the mean 1.055 is passed and the baseline becomes 108, so a
                    // later move to 110 queues about 1.019.
                    var relativeVerticalZoom = this.zoomLengthRatio.Average();

                    this.digitalPtzService.ZoomLinear(this.associatedObject, this.lastDragPosition, relativeVerticalZoom);
                }
            }

            // Pan runs from the new point back to the reference: from (100,100), a move to
            // (96,103) gives length 5, not yet a drag, while (94,100) gives (6,0) and starts one.
            displacement = new Vector(this.lastDragPosition.X - newPoint.X, this.lastDragPosition.Y - newPoint.Y);
            if (displacement.Length > ZoomDeadZoneSize)
            {
                this.isDragging = true;
            }

            if (this.isDragging)
            {
                this.lastDragPosition = newPoint;
                this.digitalPtzService.Move(displacement, this.associatedObject);
            }

            e.Handled = true;
        }
    }
}
