/*
 * Holds VMD Lite settings: a detection polygon, excluded polygons, and the short-lived and
 * small-object filters with their thresholds. Every constructor argument is passed unchanged to
 * VmdConfigurationBase.
 */
using System.Collections.Generic;
using System.Windows;

namespace CameraCompanion.Recordings.MotionDetection.Private.Configuration.VmdLite
{
	internal class VmdLiteConfiguration : VmdConfigurationBase
	{
		/// <summary>
		/// When omitted, videoSourceIndex defaults to 0, the same source the VMD Lite plugin uses.
		/// </summary>
		public VmdLiteConfiguration(
			IReadOnlyList<Point> detectionArea,
			IReadOnlyList<IReadOnlyList<Point>> excludeAreas,
			int shortLivedObjectsTime,
			int smallObjectsHeight,
			int smallObjectsWidth,
			bool shortLivedObjectsFilterEnabled,
			bool smallObjectsFilterEnabled,
			int videoSourceIndex = 0)
			: base(
				  detectionArea,
				  excludeAreas,
				  shortLivedObjectsTime,
				  smallObjectsHeight,
				  smallObjectsWidth,
				  shortLivedObjectsFilterEnabled,
				  smallObjectsFilterEnabled,
				  videoSourceIndex)
		{
		}
	}
}
