/*
 * Holds a VMD 4 motion detection setup for one video source: the detection area, excluded areas,
 * short-lived and small object filters kept by VmdConfigurationBase, and the swaying-object filter
 * that VMD 4 adds on top. Instances are built from a device's profiles and converted back to the
 * device format elsewhere.
 */
using System.Collections.Generic;
using System.Windows;

namespace CameraCompanion.Recordings.MotionDetection.Private.Configuration.Vmd4
{
    internal class Vmd4Configuration : VmdConfigurationBase
    {
        /// <summary>
        /// Every argument except the two swaying-object values goes to the base constructor.
        /// videoSourceIndex defaults to 0, which selects the first video source.
        /// </summary>
        public Vmd4Configuration(IReadOnlyList<Point> detectionArea,
                                          IReadOnlyList<IReadOnlyList<Point>> excludeAreas,
                                          int shortLivedObjectsTime,
                                          int smallObjectsHeight,
                                          int smallObjectsWidth,
                                          int swayingObjectsDistance,
                                          bool shortLivedObjectsFilterEnabled,
                                          bool smallObjectsFilterEnabled,
                                          bool swayingObjectsFilterEnabled,
                                          int  videoSourceIndex = 0)
            : base(detectionArea, excludeAreas, shortLivedObjectsTime, smallObjectsHeight, smallObjectsWidth, shortLivedObjectsFilterEnabled, smallObjectsFilterEnabled, videoSourceIndex)
        {
            SwayingObjectsDistance = swayingObjectsDistance;
            SwayingObjectsFilterEnabled = swayingObjectsFilterEnabled;
        }

        /// <summary>
        /// These two properties are the only state this type adds to VmdConfigurationBase.
        /// </summary>
        public bool SwayingObjectsFilterEnabled { get; set; }
        public int SwayingObjectsDistance { get; set; }
    }
}
