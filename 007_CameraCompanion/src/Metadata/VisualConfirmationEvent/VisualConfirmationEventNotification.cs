/*
 * Immutable data handed to visual-confirmation subscribers. A notification holds a list of
 * rectangles, which is empty when built with the parameterless constructor. Each rectangle carries
 * a WPF colour, a location and size in 0..1 coordinates, and its SVG class name.
 */
using System.Collections.Immutable;
using System.Reactive.Subjects;
using System.Windows;
using System.Windows.Media;
using Telvonex.Core.Logging;

namespace CameraCompanion.Metadata.VisualConfirmationEvent
{
    internal sealed class VisualConfirmationEventNotification
    {
        public VisualConfirmationEventNotification()
        {
            Rectangles = ImmutableArray<VisualConfirmationRectangle>.Empty;
        }

        /// <summary>
        /// The list is stored as given without a null check; the parser always returns a list,
        /// empty if nothing parsed.
        /// </summary>
        public VisualConfirmationEventNotification(IImmutableList<VisualConfirmationRectangle> rectangles)
        {
            Rectangles = rectangles;
        }

        public IImmutableList<VisualConfirmationRectangle> Rectangles { get; }
    }

    internal sealed class VisualConfirmationRectangle
    {
        public VisualConfirmationRectangle(Color color, Point location, Size size, string className)
        {
            Color = color;
            Location = location;
            Size = size;
            ClassName = className;
        }

        public Color Color { get; }
        public Point Location { get; }
        public Size Size { get; }
        public string ClassName { get; }

    }
}
