using Telvonex.MediaEngine.Streaming;
using Telvonex.MediaEngine.UI;
using Telvonex.MediaEngine.UI.Private;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace CameraCompanion.Video.VideoViewModels.Private.Behaviors.Helpers
{
    /// <summary>
    /// Contains all methods, fields and properties for the digital PTZ controlling of an element.
    /// </summary>
    internal sealed class DigitalPtzService : IDigitalPtzService
    {
        /// <summary>
        /// Zoom may dip to 0.75 while a gesture is in progress; ClampZoom animates it back to 1
        /// afterwards.
        /// </summary>
        private const float MinZoomFactor = 0.75f;
        /// <summary>
        /// Treated as "not zoomed in"; a little above 1 so rounding near level 1 does not allow
        /// panning.
        /// </summary>
        private const float NoZoomFactor = 1.01f;
        private const float MaxZoomFactor = 30.0f;
        /// <summary>
        /// Step weight shared by zoom (2% of the current level per unit) and keyboard panning (2%
        /// of width plus height per tick).
        /// </summary>
        private const double Weight = 0.02f;

        /// <summary>
        /// Per-tick fractions of the total move. The values sum to 1.0, so the move overshoots and
        /// then settles, ending at the full offset.
        /// </summary>
        private readonly double[] bounceCurve = { 0.01, 0.04, 0.07, 0.1, 0.14, 0.18, 0.21, 0.2, 0.14, 0.05, -0.05, -0.08, -0.04, 0.02, 0.01, };
        /// <summary>
        /// Symmetric easing whose values sum to 1.0. At 16 ms per tick its 16 steps take about a
        /// quarter second.
        /// </summary>
        private readonly double[] bellCurve = { 0.0005, 0.001, 0.0045, 0.016, 0.043, 0.0915, 0.1505, 0.193, 0.193, 0.1505, 0.0915, 0.043, 0.016, 0.0045, 0.001, 0.0005, };

        private readonly DispatcherTimer zoomMovementTimer;
        private CancellationTokenSource cts;
        private int zoomMovementTick;
        private Vector zoomMovementVector;
        private float zoomValueDelta;
        private ZoomTranslation zoomTranslation;
        private readonly TimeSpan triggerTime = TimeSpan.FromMilliseconds(5);

        /// <summary>
        /// Constructs a new instance of this <see cref="DigitalPtzService"/>.
        /// </summary>
        public DigitalPtzService()
        {
            // About 60 ticks per second, roughly one per display frame.
            zoomMovementTimer = new DispatcherTimer { Interval = new TimeSpan(0, 0, 0, 0, 16) };
            IsRepeating = true;
        }

        /// <summary>
        /// The stream controller to exert digital PTZ on.
        /// </summary>
        public IStreamController StreamController { get; set; }

        /// <summary>
        /// Whether or not the instance is zoomed in, and panning is possible.
        /// </summary>
        public bool IsZoomedIn => StreamController?.ZoomLevel > 1;

        /// <summary>
        /// When true, digital PTZ events are repeated until stopped.
        /// </summary>
        public bool IsRepeating { get; set; }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public void Initialize()
        {
            zoomMovementTick = 0;
            zoomMovementTimer.Tick += ZoomMovementTimerTick;
        }

        /// <summary>
        /// Uninitializes this instance.
        /// </summary>
        public void Uninitialize()
        {
            zoomMovementTimer.Stop();
            zoomMovementTimer.Tick -= ZoomMovementTimerTick;
        }

        /// <summary>
        /// Zooms to the center of the given <see cref="FrameworkElement"/>.
        /// </summary>
        /// <remarks>
        /// Centers around the center of the surface.
        /// </remarks>
        /// <param name="element">The <see cref="FrameworkElement"/> to zoom on.</param>
        /// <param name="zoomFactor">The factor in which to zoom in and out.</param>
        public void ZoomCenter(FrameworkElement element, double zoomFactor)
        {
            if (StreamController == null || element == null)
            {
                return;
            }

            // GetCenter is in pixels and Zoom expects element coordinates, hence the conversion.
            Zoom(element, element.PixelToPoint(GetCenter()), zoomFactor);
        }

        /// <summary>
        /// Zooms positively or negatively into the provided point.
        /// </summary>
        /// <param name="element">The <see cref="FrameworkElement"/> to zoom on.</param>
        /// <param name="center">The point to center around.</param>
        /// <param name="zoomFactor">The factor in which to zoom in or out (positive -> zoom in, negative -> zoom out).</param>
        public void Zoom(FrameworkElement element, Point center, double zoomFactor)
        {
            var streamController = StreamController;

            if (streamController == null || element == null)
            {
                return;
            }

            double? newZoom = GetNextZoomLevel(zoomFactor);
            if (newZoom == null)
            {
                return;
            }

            // Zoom requests centered outside the video area are ignored.
            if (!streamController.ContainsPoint(center, element))
            {
                return;
            }

            streamController.Zoom(element.PointToPixel(center), newZoom.Value);
        }

        /// <summary>
        /// Zooms in or out in the provided point.
        /// </summary>
        /// <remarks>
        /// Zooms in a linear fashion.
        /// </remarks>
        /// <param name="element">The <see cref="FrameworkElement"/> to zoom on.</param>
        /// <param name="center">The point to center around.</param>
        /// <param name="zoomFactor">The factor in which to zoom in or out (positive -> zoom in, negative -> zoom out).</param>
        public void ZoomLinear(FrameworkElement element, Point center, double zoomFactor)
        {
            var streamController = StreamController;

            if (streamController == null || element == null)
            {
                return;
            }

            if (!streamController.ContainsPoint(center, element))
            {
                return;
            }

            double? newZoom = GetNextZoomLevelLinear(zoomFactor);
            if (newZoom == null)
            {
                return;
            }

            streamController.Zoom(element.PointToPixel(center), newZoom.Value);
        }

        /// <summary>
        /// Instantly zooms out to the default zoom level - zoom level 1.
        /// </summary>
        public void RestoreZoom()
        {
            StreamController?.CenterZoom(1);
        }

        /// <summary>
        /// Clamps center point moved to inside the player window to not go outside its boundaries.
        /// If zoomed out below level 1, zooms back to 1.
        /// </summary>
        public void ClampZoom(FrameworkElement element)
        {
            var streamController = StreamController;

            if (streamController == null || element == null)
            {
                return;
            }

            // Below level 0.99, the picture is animated back to level 1 and the position check is
            // skipped.
            if (streamController.ZoomLevel - 1 < -0.01f)
            {
                MoveTo(element, 1.0f, ZoomTranslation.Bouncy, true);
                return;
            }

            // A center that ClampToVideo has to move means the view shows area outside the
            // picture, so it is animated back inside.
            Point position = streamController.ClampToVideo(element.PixelToPoint(GetCenter()), element);

            if (position != GetCenter())
            {
                MoveTo(element, position, ZoomTranslation.Bouncy, true);
            }
        }

        /// <summary>
        /// Zooms out at the center.
        /// </summary>
        public void ZoomOut(FrameworkElement element)
        {
            if (StreamController == null || element == null)
            {
                return;
            }

            Zoom(element, element.PixelToPoint(GetCenter()), -2);
            ClampZoom(element);
        }

        /// <summary>
        /// Zooms in at the center.
        /// </summary>
        public void ZoomIn(FrameworkElement element)
        {
            if (StreamController == null || element == null)
            {
                return;
            }

            Zoom(element, element.PixelToPoint(GetCenter()), 2);
            ClampZoom(element);
        }

        /// <summary>
        /// Applies tilting up to the stream.
        /// </summary>
        public void TiltUp(FrameworkElement element)
        {
            if (StreamController == null || element == null)
            {
                return;
            }

            // Each call cancels any running repeat, so only one key-driven movement runs at a
            // time; the key release ends it.
            SubscribeToKeyUp();
            RepeatUntilCanceled(() =>
            {
                // Runs on the UI thread every 5 ms until a key is released on the main window.
                Center(GetNextPosition(0, -1), element);
                ClampZoom(element);
            }, cts.Token);
        }

        /// <summary>
        /// Applies tilting down to the stream.
        /// </summary>
        public void TiltDown(FrameworkElement element)
        {
            if (StreamController == null || element == null)
            {
                return;
            }

            SubscribeToKeyUp();
            RepeatUntilCanceled(() =>
            {
                Center(GetNextPosition(0, 1), element);
                ClampZoom(element);
            }, cts.Token);
        }

        /// <summary>
        /// Applies panning to the right to the stream.
        /// </summary>
        public void PanRight(FrameworkElement element)
        {
            if (StreamController == null || element == null)
            {
                return;
            }

            SubscribeToKeyUp();
            RepeatUntilCanceled(() =>
            {
                Center(GetNextPosition(1, 0), element);
                ClampZoom(element);
            }, cts.Token);
        }

        /// <summary>
        /// Applies panning to the left to the given <see cref="FrameworkElement"/>.
        /// </summary>
        public void PanLeft(FrameworkElement element)
        {
            if (StreamController == null || element == null)
            {
                return;
            }

            SubscribeToKeyUp();
            RepeatUntilCanceled(() =>
            {
                Center(GetNextPosition(-1, 0), element);
                ClampZoom(element);
            }, cts.Token);
        }

        /// <summary>
        /// Applies tilting and panning to the given <see cref="FrameworkElement"/>.
        /// </summary>
        /// <param name="tilt">Up (-1), Even (0), Down (1).</param>
        /// <param name="pan">Left (-1), Even (0), Right (1).</param>
        /// <param name="element">The <see cref="FrameworkElement"/> PTZ will be executed to.</param>
        public void PanAndTilt(int tilt, int pan, FrameworkElement element)
        {
            if (StreamController == null || element == null)
            {
                return;
            }

            // Runs a single step; unlike the arrow-key methods it does not repeat.
            Center(GetNextPosition(pan, tilt), element);
            ClampZoom(element);
        }

        /// <summary>
        /// Moves using the given vector.
        /// </summary>
        /// <param name="movement">The vector that should be added to the distorted image.</param>
        /// <param name="element">The <see cref="FrameworkElement"/> PTZ will be executed to.</param>
        public void Move(Vector movement, FrameworkElement element)
        {
            if (StreamController == null || element == null)
            {
                return;
            }

            // Converts the drag vector from element units to pixels by passing it through the
            // point conversion.
            var newMovement = (Vector)element.PointToPixel((Point)movement);
            Center(GetCenter() + newMovement, element);
        }

        /// <summary>
        /// Touch-based panning.
        /// </summary>
        /// <param name="element">The <see cref="FrameworkElement"/> PTZ will be executed to.</param>
        /// <param name="position">Position to move camera at.</param>
        /// <param name="translation">How the camera is supposed to pan.</param>
        /// <param name="enforce">Whether or not to ignore a currently ongoing timer and stop it in order to enforce a translation.</param>
        public void MoveTo(FrameworkElement element, Point position, ZoomTranslation translation, bool enforce = false)
        {
            var streamController = StreamController;

            if (streamController == null || element == null)
            {
                return;
            }

            // When not enforced, a click is ignored while an animation runs or when the view is
            // not zoomed in; enforced calls restart the animation.
            if (zoomMovementTimer.IsEnabled || streamController.ZoomLevel <= NoZoomFactor)
            {
                // Do not allow re-execution or when not zoomed in.
                if (!enforce)
                {
                    return;
                }
            }

            var oldPosition = GetCenter();
            // Allows a margin of 10% of the surface beyond the video edge, which the animation
            // then settles within.
            Point clampedPosition = streamController.ClampToVideo(position, element, new Vector
            {
                X = streamController.SurfaceSize.Width * 0.1f,
                Y = streamController.SurfaceSize.Height * 0.1f
            });
            clampedPosition = element.PointToPixel(clampedPosition);

            zoomMovementTimer.Stop();
            // Total pixel offset from the current center; each timer tick applies one curve
            // fraction of it.
            zoomMovementVector = new Vector(clampedPosition.X - oldPosition.X, clampedPosition.Y - oldPosition.Y);
            zoomValueDelta = 0;
            zoomMovementTick = 0;
            zoomTranslation = translation;
            zoomMovementTimer.Start();
        }

        /// <summary>
        /// Touch-based zooming. Camera position is moved to center of original picture.
        /// </summary>
        /// <param name="element">The <see cref="FrameworkElement"/> PTZ will be executed to.</param>
        /// <param name="zoomValue">Zoom value.</param>
        /// <param name="translation">How the camera is supposed to pan.</param>
        /// <param name="enforce">Whether or not to ignore a currently ongoing timer and stop it in order to enforce a translation.</param>
        public void MoveTo(FrameworkElement element, float zoomValue, ZoomTranslation translation, bool enforce = false)
        {
            var streamController = StreamController;

            if (streamController == null || element == null)
            {
                return;
            }

            if (zoomMovementTimer.IsEnabled || streamController.ZoomLevel <= NoZoomFactor)
            {
                // Do not allow re-execution or when not zoomed in.
                if (!enforce)
                {
                    return;
                }
            }

            zoomMovementTimer.Stop();
            zoomMovementVector = new Vector(0.0, 0.0);
            // The zoom change is spread over the curve the same way, while the center does not
            // move.
            zoomValueDelta = zoomValue - (float)streamController.ZoomLevel;
            zoomMovementTick = 0;
            zoomTranslation = translation;
            zoomMovementTimer.Start();
        }

        /// <summary>
        /// Gets the center point of the <see cref="IStreamController"/>.
        /// </summary>
        public Point GetCenter()
        {
            var streamController = StreamController;
            if (streamController == null)
            {
                return new Point(0, 0);
            }

            var actualSize = streamController.SurfaceSize;
            return new Point(actualSize.Width * 0.5, actualSize.Height * 0.5);
        }

        private double? GetNextZoomLevel(double delta)
        {
            var streamController = StreamController;
            if (streamController == null)
            {
                return null;
            }

            double oldZoomLevel = streamController.ZoomLevel;
            // Slows zooming as the level nears the minimum. Example: level 1 gives (1-0.75)/0.75 ≈
            // 0.33, and from level 1.5 upward the damper is 1.
            double damper = Math.Min((oldZoomLevel - MinZoomFactor) / MinZoomFactor, 1);
            // Example: level 2 with delta 6 gives 2 + 2*0.02*6 = 2.24.
            double newZoomLevel = oldZoomLevel + (oldZoomLevel * Weight) * delta * damper;

            newZoomLevel = Math.Min(Math.Max(MinZoomFactor, newZoomLevel), MaxZoomFactor);
            return newZoomLevel;
        }

        private double? GetNextZoomLevelLinear(double delta)
        {
            var streamController = StreamController;
            if (streamController == null)
            {
                return null;
            }

            double damper = Math.Min((streamController.ZoomLevel - MinZoomFactor) / MinZoomFactor, 1);
            damper *= damper;
            // Blends between no change (damper 0) and multiplying by delta (damper 1). Example:
            // level 2 with delta 1.1 gives 2.2.
            double newZoomLevel = ((delta * damper) + (1.0 - damper)) * streamController.ZoomLevel;

            newZoomLevel = Math.Min(Math.Max(MinZoomFactor, newZoomLevel), MaxZoomFactor);
            return newZoomLevel;
        }

        private Point? GetNextPosition(int deltaX, int deltaY)
        {
            var streamController = StreamController;
            if (streamController == null)
            {
                return null;
            }

            var actualSize = streamController.SurfaceSize;
            var point = new Point(actualSize.Width * 0.5, actualSize.Height * 0.5);
            // Step size is 2% of half the width plus half the height. Example: 1920x1080 gives
            // 0.02*1500 = 30 pixels per tick.
            double distanceToTravel = point.X + point.Y;

            point.X += distanceToTravel * deltaX * Weight;
            point.Y += distanceToTravel * deltaY * Weight;

            return point;
        }

        private void RepeatUntilCanceled(Action operation, CancellationToken ct)
        {
            // Repeats end when the token is canceled, the stream controller becomes null, or the
            // delay throws on cancel. The loop waits on a worker thread; each operation runs on the
            // timer's (UI) thread, since it touches the element and the timer.
            System.Threading.Tasks.Task.Run(async () =>
            {
                try
                {
                    while (!ct.IsCancellationRequested)
                    {
                        // Stop when there is no stream controller
                        if (StreamController == null)
                        {
                            return;
                        }

                        zoomMovementTimer.Dispatcher.Invoke(operation, DispatcherPriority.Normal, ct);
                        await System.Threading.Tasks.Task.Delay(triggerTime, ct);
                    }
                }
                catch (OperationCanceledException)
                {
                    // No action needed
                }
            }, ct).FailOnFaulted();
        }

        private void SubscribeToKeyUp()
        {
            if (cts != null)
            {
                // Cancels any repeat loop still running before a new one starts.
                cts.Cancel();
                cts.Dispose();
                cts = null;
            }

            // Create a new cancellation token source that will be used to cancel this operation and consume the token.
            cts = new CancellationTokenSource();

            // Subscribe to keyup event on MainWindow
            if (Application.Current != null && Application.Current.MainWindow != null)
            {
                // The handler is added on every call, but each key release removes one
                // subscription.
                Application.Current.MainWindow.KeyUp += OnKeyUp;
            }
        }

        private void OnKeyUp(object sender, KeyEventArgs e)
        {
            if (cts != null)
            {
                cts.Cancel();
                cts.Dispose();
                cts = null;
            }

            // Unsubscribe to KeyUp event on MainWindow
            if (Application.Current != null && Application.Current.MainWindow != null)
            {
                Application.Current.MainWindow.KeyUp -= OnKeyUp;
            }
        }

        private void Center(Point? point, FrameworkElement element)
        {
            if (point == null)
            {
                return;
            }

            var streamController = StreamController;
            // Panning is ignored when not zoomed in.
            if (streamController == null || streamController.ZoomLevel <= NoZoomFactor)
            {
                return;
            }

            var tempPoint = point.Value;
            Point clampedPoint = streamController.ClampToVideo(element.PixelToPoint(tempPoint), element, new Vector
            {
                X = streamController.SurfaceSize.Width * 0.1f,
                Y = streamController.SurfaceSize.Height * 0.1f
            });
            clampedPoint = element.PointToPixel(clampedPoint);

            double scalarX = 1.0;
            double scalarY = 1.0;
            // Past the allowed margin, each telvonex is slowed by the square of the remaining fraction
            // of a 40% band. Example: 20% over gives ((0.4-0.2)/0.4)^2 = 0.25.
            if (clampedPoint != tempPoint)
            {
                var dampSize = new Point(streamController.SurfaceSize.Width * 0.4, streamController.SurfaceSize.Height * 0.4);
                scalarX = Math.Min(Math.Max((dampSize.X - Math.Abs(tempPoint.X - clampedPoint.X)) / dampSize.X, 0), 1);
                scalarX *= scalarX;

                scalarY = Math.Min(Math.Max((dampSize.Y - Math.Abs(tempPoint.Y - clampedPoint.Y)) / dampSize.Y, 0), 1);
                scalarY *= scalarY;
            }

            var movement = tempPoint - GetCenter();
            movement.X *= scalarX;
            movement.Y *= scalarY;
            // The center is set relative to the surface center, so the clamped point only affects
            // the damping factors and is not used as the target itself.
            streamController.SetCenterPoint(GetCenter() + movement);
        }

        private void ZoomMovementTimerTick(object sender, EventArgs e)
        {
            var streamController = StreamController;
            if (streamController == null)
            {
                zoomMovementTimer.Stop();
                return;
            }

            var curve = zoomTranslation == ZoomTranslation.Bouncy ? bounceCurve : bellCurve;

            if (zoomMovementTick < curve.Length)
            {
                // Each tick adds to the center and the zoom level already reached, so the steps
                // sum to the full change.
                streamController.SetCenterPoint(GetCenter() + zoomMovementVector * curve[zoomMovementTick]);
                streamController.CenterZoom(streamController.ZoomLevel + zoomValueDelta * curve[zoomMovementTick]);
                zoomMovementTick++;
                return;
            }

            // Ensure no precision issues on the camera
            if (zoomValueDelta != 0)
            {
                // Rounds the zoom to one decimal place after a zoom animation, so the accumulated
                // steps land on a clean level.
                streamController.CenterZoom(Math.Round(streamController.ZoomLevel, 1));
            }

            zoomMovementTimer.Stop();
        }
    }
}
