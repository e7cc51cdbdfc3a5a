/*
 * Converts an SVG-like XML frame into rectangles in normalised coordinates. Only the grandchildren
 * of the root element are read. Each one needs a points list, a class attribute and a style with a
 * fill colour, and it becomes the bounding box of its points. Coordinates are mapped from -1..1 to
 * 0..1, with y turned upside down. Blank or malformed XML gives an empty list, and elements that
 * fail are skipped.
 */
using System;
using System.Collections.Immutable;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using System.Xml.Linq;
using Telvonex.Core.Logging;

namespace CameraCompanion.Metadata.VisualConfirmationEvent.Private
{
    internal static class VisualConfirmationRectangleParser
    {
        private const char CoordinateSeparator = ',';
        private const char AttributeSeparator = ' ';
        private const char StyleSeparator = ';';
        private const string PointsAttribute = "points";
        private const string StyleAttribute = "style";
        private const string ClassAttribute = "class";
        private const string StylePrefix = "fill:";

        public static IImmutableList<VisualConfirmationRectangle> Parse(string data)
        {
            if(string.IsNullOrWhiteSpace(data))
                return ImmutableArray<VisualConfirmationRectangle>.Empty;
            XDocument doc;
            try
            {
                doc = XDocument.Parse(data);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Debug($"Failed to parse XDocument from data: {data}");
                return ImmutableArray<VisualConfirmationRectangle>.Empty;
            }
            // Each grandchild of the root is parsed; elements that fail return null and are
            // filtered out here.
            return doc.Root?
                .Elements()
                .SelectMany(node => node.Elements(), (node, child) => ParseRectangle(child))
                .Where(rectangle => rectangle != null)
                .ToImmutableArray() ?? ImmutableArray<VisualConfirmationRectangle>.Empty;
        }

        private static VisualConfirmationRectangle ParseRectangle(XElement element)
        {
            if (!TryExtractValuesFromElement(element, out var points, out var color, out var className))
            {
                Log.Debug($"Failed to parse rectangle from XElement: {element}");
                return null;
            }

            DetermineSizeAndLocation(points, out var location, out var size);
            return new VisualConfirmationRectangle(color, location, size, className);
        }

        private static bool TryExtractValuesFromElement(XElement element, out IImmutableList<Point> points, out Color color, out string classAttribute)
        {
            // Points are separated by single spaces as "x,y" pairs. Consecutive spaces create an
            // empty token, which fails to parse and drops the element.
            var pointAttribute = element.Attribute(PointsAttribute)?.Value.Trim();
            try
            {
                // A token without a comma raises IndexOutOfRangeException in ParsePoint, and a
                // non-numeric value raises FormatException; either leaves points null.
                points = pointAttribute?.Split(AttributeSeparator).Select(ParsePoint).ToImmutableList();
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is OverflowException)
            {
                // Malformed points leave the element without points, so it is skipped.
                points = null;
            }

            var styleAttributes = element.Attribute(StyleAttribute)?.Value.Split(StyleSeparator);
            // Substring(5) strips the five-character "fill:" prefix from the first matching style
            // entry. Entries are not trimmed, so " fill:red" with a leading space does not match.
            var style = styleAttributes?.FirstOrDefault(s => s.StartsWith(StylePrefix, StringComparison.Ordinal))?.Substring(5);
            
            classAttribute = element.Attribute(ClassAttribute)?.Value;
            
            try
            {
                // Only a FormatException from the colour conversion is caught here, and it rejects
                // the whole element.
                color = (Color?)ColorConverter.ConvertFromString(style) ?? default;
            }
            catch (FormatException)
            {
                color = default;
                return false;
            }

            // A colour that converts to null still passes as the default colour; only missing
            // points or a missing class reject the element.
            return points != null && classAttribute != null;
        }

        private static Point ParsePoint(string p)
        {
            var individual = p.Split(CoordinateSeparator);
            var x = double.Parse(individual[0], CultureInfo.InvariantCulture);
            var y = double.Parse(individual[1], CultureInfo.InvariantCulture);
            return new Point(x, y);
        }

        /// <summary>
        /// Takes the bounding box of all points after scaling. For example, points (-1,-1) and
        /// (0,0) scale to x=0, y=0, width=0.5, height=0.5, and the flip then gives location (0,0.5)
        /// with size (0.5,0.5).
        /// </summary>
        private static void DetermineSizeAndLocation(IImmutableList<Point> points, out Point location, out Size size)
        {
            var x = points.Min(p => p.X).Scale();
            var y = points.Min(p => p.Y).Scale();
            var width = points.Max(p => p.X).Scale() - x;
            var height = points.Max(p => p.Y).Scale() - y;
            
            // The box's top edge becomes 1 minus its far y edge, which turns y measured upwards
            // into y measured downwards from the top.
            y = 1 - y - height; // Flip y-telvonex
            
            location = new Point(x, y);
            size = new Size(width, height);
        }

        /// <summary>
        /// A linear map where -1 becomes 0, 0 becomes 0.5 and 1 becomes 1.
        /// </summary>
        private static double Scale(this double number)
        {
            return (number + 1) / 2;
        }
    }
}
