/*
 * Holds the motion detection settings common to the configuration types: thresholds for small and
 * short-lived objects, each with its own on/off flag, a detection polygon, a list of exclusion
 * polygons and a video source index. The filter values can be changed after construction, but the
 * source index and both area lists are get-only and are fixed by the constructor.
 */
namespace CameraCompanion.Recordings.MotionDetection.Private.Configuration
{
    using System.Collections.Generic;
    using System.Windows;
    using Telvonex.Core.Contracts;

    internal abstract class VmdConfigurationBase : IVmdConfiguration
    {
        #region Constructors

        protected VmdConfigurationBase(
            IReadOnlyList<Point> detectionArea, IReadOnlyList<IReadOnlyList<Point>> excludeAreas,
            int shortLivedObjectsTime,
            int smallObjectsHeight, int smallObjectsWidth,
            bool shortLivedObjectsFilterEnabled, bool smallObjectsFilterEnabled, int videoSourceIndex = 0
        )
        {
            ShortLivedObjectsTime = shortLivedObjectsTime;
            SmallObjectsHeight = smallObjectsHeight;
            SmallObjectsWidth = smallObjectsWidth;
            ShortLivedObjectsFilterEnabled = shortLivedObjectsFilterEnabled;
            SmallObjectsFilterEnabled = smallObjectsFilterEnabled;
            VideoSourceIndex = videoSourceIndex;
            // Both area lists are stored by reference as passed. Only the properties are
            // read-only, not necessarily the lists behind them.
            DetectionArea = detectionArea;
            ExcludeAreas = excludeAreas;
        }

        #endregion

        #region IVmdConfiguration Members

        public int ShortLivedObjectsTime { get; set; }

        public int SmallObjectsHeight { get; set; }

        public int SmallObjectsWidth { get; set; }

        public bool ShortLivedObjectsFilterEnabled { get; set; }

        public bool SmallObjectsFilterEnabled { get; set; }

        public int VideoSourceIndex { get; }

        public IReadOnlyList<Point> DetectionArea { get; }

        /// <summary>
        /// Each inner list is one exclusion polygon, so an empty outer list means nothing is
        /// excluded.
        /// </summary>
        public IReadOnlyList<IReadOnlyList<Point>> ExcludeAreas { get; }

        #endregion
    }
}
