/*
 * Converts VMD Lite areas between lists of two corner points and WPF Rects. When a configuration
 * is read, each two-point area becomes a Rect with its Y negated. When changes are written back,
 * the overlay's rectangles are mapped to camera coordinates through RectangleMath and turned into
 * two corner points, and only visible exclude areas are kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Telvonex.Core.Contracts;
using CameraCompanion.Recordings.MotionDetection.Private.Configuration.VmdLite;
using CameraCompanion.Recordings.MotionDetection.Private.Dialog.VmdLite.RectangleOverlay;

namespace CameraCompanion.Recordings.MotionDetection.Private.Dialog.VmdLite
{
    internal static class VmdLiteRectangleHelper
    {
        public static IReadOnlyList<Rect> GetVmdLiteExcludeAreasAsRect(
            IReadOnlyList<IReadOnlyList<Point>> excludeAreas)
        {
            return excludeAreas.Select(GetVmdLiteAreaAsRect).ToList();
        }

        public static VmdLiteConfiguration AddRectOverlayViewModelToVmdLiteConfiguration(
            VmdLiteConfiguration vmdLiteConfiguration,
            IRectOverlayControlViewModel vm)
        {
            var includeArea = ConvertRectToPoints(vm.IncludeAreaViewModel.Rectangle, vm.Width, vm.Height);

            var excludeAreas = vm.ExcludeAreaViewModels
                .Where(evm => evm.RectangleIsVisible)
                .Select(evm => ConvertRectToPoints(evm.Rectangle, vm.Width, vm.Height))
                .ToList();

            // Only the areas come from the overlay; every filter setting and the video source
            // index are copied from the incoming configuration.
            return new VmdLiteConfiguration(
                includeArea,
                excludeAreas,
                vmdLiteConfiguration.ShortLivedObjectsTime,
                vmdLiteConfiguration.SmallObjectsHeight,
                vmdLiteConfiguration.SmallObjectsWidth,
                vmdLiteConfiguration.ShortLivedObjectsFilterEnabled,
                vmdLiteConfiguration.SmallObjectsFilterEnabled,
                vmdLiteConfiguration.VideoSourceIndex);
        }

        /// <summary>
        /// Needs exactly two points, and the point with the smaller X must also carry the larger Y
        /// for the Rect to cover both corners. For example, (0.5, -0.2) and (-0.3, 0.6) give the
        /// top-left point (-0.3, 0.6), so the Rect sits at (-0.3, -0.6) with width 0.8 and height
        /// 0.8.
        /// </summary>
        public static Rect GetVmdLiteAreaAsRect(IReadOnlyList<Point> coordinates)
        {
            Parameter.Requires(coordinates.Count == 2);

            var topLeftPoint = GetTopLeftAreaPoint(coordinates);

            return new Rect(
                topLeftPoint.X,
                topLeftPoint.Y * -1,
                GetWidthOfArea(coordinates),
                GetHeightOfArea(coordinates));
        }

        private static IReadOnlyList<Point> ConvertRectToPoints(Rect rectangle, double width, double height)
        {
            var cameraRectangle = RectangleMath.TransformToCameraCoordinatesForVmdLite(rectangle, width, height);

            // Top and Bottom are negated back, which reverses the flip in GetVmdLiteAreaAsRect.
            // The first point therefore has the smaller X and the larger Y.
            return new List<Point>
            {
                new Point(cameraRectangle.Left, cameraRectangle.Top * -1),
                new Point(cameraRectangle.Right, cameraRectangle.Bottom * -1)
            };
        }

        private static Point GetTopLeftAreaPoint(IReadOnlyList<Point> coordinates)
        {
            var firstCoordinate = coordinates.First();
            var lastCoordinate = coordinates.Last();
            // When both X values are equal, the last point is chosen.
            return firstCoordinate.X < lastCoordinate.X ? firstCoordinate : lastCoordinate;
        }

        private static double GetWidthOfArea(IReadOnlyList<Point> coordinates)
        {
            var firstCoordinate = coordinates.First();
            var lastCoordinate = coordinates.Last();
            return Math.Abs(firstCoordinate.X - lastCoordinate.X);
        }

        private static double GetHeightOfArea(IReadOnlyList<Point> coordinates)
        {
            var firstCoordinate = coordinates.First();
            var lastCoordinate = coordinates.Last();
            return Math.Abs(firstCoordinate.Y - lastCoordinate.Y);
        }
    }
}
