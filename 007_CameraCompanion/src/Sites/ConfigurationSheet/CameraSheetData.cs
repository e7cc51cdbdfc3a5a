/*
 * Adds an optional camera snapshot image to the grouped rows kept by DeviceSheetData.
 */
using System.Drawing;

namespace CameraCompanion.Sites.ConfigurationSheet
{
	public class CameraSheetData : DeviceSheetData
	{
		public CameraSheetData(Image snapshot = null, params ConfigurationGroupData[] configurationGroupData)
			: base(configurationGroupData)
		{
			Snapshot = snapshot;
		}

		public Image Snapshot { get; }
	}
}
