/*
 * Renders a list of recording clips as a brush for the timeline. RenderTimelineAsync computes each
 * clip's rectangle through IGeometryCalculator on a thread-pool thread and collects the rectangles
 * into four frozen StreamGeometry objects by category. It then switches to the UI thread to paint
 * the four layers in fixed colors into a DrawingVisual wrapped in a VisualBrush. Freezing is what
 * lets geometry built off the UI thread be used on it.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.UIDispatcher;
using CameraCompanion.Recordings.Playback.Scheduling;

using Brush = System.Windows.Media.Brush;
using Color = System.Windows.Media.Color;

// Conflict between Telvonex.UI.Properties.Resources.
// ReSharper disable RedundantNameQualifier
namespace CameraCompanion.Recordings.Timeline.Private.Rendering
{
    internal class TimelineRenderer : ITimelineRenderer
    {
        /// <summary>
        /// Height in pixels of every rectangle and of the brush's viewbox.
        /// </summary>
        private const int BrushHeight = 12;

        /// <summary>
        /// Motion clips use the triggered color, Optimized clips the low color, and Unknown or
        /// unhandled categories the unknown color.
        /// </summary>
        private static readonly Color TriggeredBrushColor = Color.FromRgb(237, 25, 59);
        private static readonly Color ContinuousBrushColor = Color.FromRgb(0, 157, 220);
        private static readonly Color LowBrushColor = Color.FromRgb(121, 121, 121);
        private static readonly Color UnknownBrushColor = Color.FromRgb(214, 12, 140);

        private readonly IGeometryCalculator geometryCalculator;
        private readonly IDispatcherService dispatcher;

        public TimelineRenderer(IGeometryCalculator geometryCalculator, IDispatcherService dispatcher)
        {
            this.geometryCalculator = geometryCalculator;
            this.dispatcher = dispatcher;
        }

        /// <summary>
        /// Creates a visual brush containing the vector geometry of recorded clips within a given time interval. 
        /// </summary>
        public async Task<Brush> RenderTimelineAsync(System.Collections.Generic.IList<RecordingClip> recordings,
            DateTimeInterval interval, int timelineWidth)
        {
            Parameter.RequiresNotNull(recordings);
            Parameter.RequiresNotNull(interval);
            Parameter.Requires(timelineWidth > 0);

            // Geometry building runs off the UI thread; only the frozen result crosses back.
            GeometryData geometry = await Task.Run(() => CalculateGeometry(recordings, interval, timelineWidth));
            // The DrawingVisual and VisualBrush are created on the UI thread through the
            // dispatcher.
            return await dispatcher.DispatchOnUIThreadAsync(() => RenderImage(geometry, timelineWidth));
        }

        private GeometryData CalculateGeometry(System.Collections.Generic.IList<RecordingClip> recordings,
            DateTimeInterval interval, int timelineWidth)
        {
            // The calculator's deferred sequence is enumerated inside CreateGeometry, so clip
            // measuring also happens on the background thread.
            return CreateGeometry(geometryCalculator.CalculateGeometryData(recordings, interval, timelineWidth, BrushHeight));
        }

        private static GeometryData CreateGeometry(System.Collections.Generic.IEnumerable<RecordingGeometryData> geometryData)
        {
            // Nonzero filling makes overlapping rectangles of one category fill as a single area.
            var unknown = new StreamGeometry {FillRule = FillRule.Nonzero};
            var triggerd = new StreamGeometry {FillRule = FillRule.Nonzero};
            var continuous = new StreamGeometry { FillRule = FillRule.Nonzero };
            var optimized = new StreamGeometry { FillRule = FillRule.Nonzero };

            // All four contexts stay open for one pass over the clips. The using block closes
            // them, committing the figures, before the geometries are frozen below.
            using (StreamGeometryContext triggeredContext = triggerd.Open())
            using (StreamGeometryContext continuousContext = continuous.Open())
            using (StreamGeometryContext unknownContext = unknown.Open())
            using (StreamGeometryContext optimizedContext = optimized.Open())
            {
                foreach (RecordingGeometryData recording in geometryData)
                {
                    switch (recording.RecordingCategory)
                    {
                        case RecordingCategory.Motion:
                            DrawRecording(triggeredContext, recording);
                            break;
                        case RecordingCategory.Continuous:
                            DrawRecording(continuousContext, recording);
                            break;
                        case RecordingCategory.Unknown:
                            DrawRecording(unknownContext, recording);
                            break;
                        case RecordingCategory.Optimized:
                            DrawRecording(optimizedContext, recording);
                            break;
                        // Unlisted categories are logged and drawn with the unknown geometry
                        // rather than dropped.
                        default:
                            Log.Error("Unhandled category, drawing as unknown:{0}", recording.RecordingCategory);
                            DrawRecording(unknownContext, recording);
                            break;
                    }
                }
            }
            // Frozen geometries are read-only and can be used from the UI thread even though they
            // were built here.
            unknown.Freeze();
            triggerd.Freeze();
            continuous.Freeze();
            optimized.Freeze();
            return new GeometryData(triggerd, continuous, unknown, optimized);
        }

        private static void DrawRecording(StreamGeometryContext geometryContext, RecordingGeometryData recording)
        {
            // Each rectangle is a separate filled, closed figure starting at its StartPoint.
            geometryContext.BeginFigure(recording.StartPoint, true, true);
            geometryContext.PolyLineTo(recording.Polyline.ToArray(), true, true);
        }

        private static Brush RenderImage(GeometryData geometryData, int width)
        {
            var visual = new DrawingVisual();
            using(DrawingContext drawingContext = visual.RenderOpen())
            {
                // Later drawings paint over earlier ones, so where categories overlap, unknown
                // shows above triggered, triggered above continuous, and continuous above
                // optimized.
                drawingContext.DrawDrawing(CreateDrawing(LowBrushColor, geometryData.Optimized));
                drawingContext.DrawDrawing(CreateDrawing(ContinuousBrushColor, geometryData.Continuous));
                drawingContext.DrawDrawing(CreateDrawing(TriggeredBrushColor, geometryData.Triggered));
                drawingContext.DrawDrawing(CreateDrawing(UnknownBrushColor, geometryData.Unknown));
            }
            // An absolute viewbox of timelineWidth by BrushHeight with no stretch maps one
            // geometry unit to one pixel instead of scaling the content to the target.
            return new VisualBrush(visual)
            {
                Stretch = Stretch.None,
                Viewbox = new Rect(0, 0, width, BrushHeight), 
                ViewboxUnits = BrushMappingMode.Absolute
            };
        }

        private static Drawing CreateDrawing(Color brushColor, Geometry geometry)
        {
            // Freezing makes each brush read-only, and the null pen below fills rectangles without
            // an outline.
            var brush = new SolidColorBrush(brushColor);
            brush.Freeze();
            return new GeometryDrawing(brush, null, geometry);
        }

        /// <summary>
        /// Carries the four frozen geometries from the background calculation to RenderImage.
        /// </summary>
        private class GeometryData
        {
            public GeometryData(Geometry triggered, Geometry continuous, StreamGeometry unknown, StreamGeometry optimized)
            {
                Triggered = triggered;
                Continuous = continuous;
                Unknown = unknown;
                Optimized = optimized;
            }

            public Geometry Triggered { get; private set; }

            public Geometry Continuous { get; private set; }

            public StreamGeometry Unknown { get; private set; }

            public StreamGeometry Optimized { get; private set; }
        }
    }
}
// ReSharper restore RedundantNameQualifier
