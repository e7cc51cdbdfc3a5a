/*
 * Collects the per-device configuration data for one site: cameras, NVRs and speakers.
 * ConfigurationSheetBuilder.BuildSiteSheetData takes this object as its input.
 */
using System.Collections.Generic;
using Telvonex.Core.Contracts;

namespace CameraCompanion.Sites.ConfigurationSheet
{
	internal class SiteConfigurationData
	{
		/// <summary>
		/// Each collection must be non-null, though any may be empty. The builder enumerates all
		/// three, and an empty one still gets its header row.
		/// </summary>
		public SiteConfigurationData(IEnumerable<CameraConfigurationData> cameraConfigurations, IEnumerable<NvrConfigurationData> nvrConfigurations, IEnumerable<OtherDeviceConfigurationData> speakerConfigurations)
		{
			Parameter.RequiresNotNull(cameraConfigurations, nameof(cameraConfigurations));
			Parameter.RequiresNotNull(nvrConfigurations, nameof(nvrConfigurations));
			Parameter.RequiresNotNull(speakerConfigurations, nameof(speakerConfigurations));

			CameraConfigurations = cameraConfigurations;
			NvrConfigurations = nvrConfigurations;
			SpeakerConfigurations = speakerConfigurations;
		}

		public IEnumerable<CameraConfigurationData> CameraConfigurations { get; }
		public IEnumerable<NvrConfigurationData> NvrConfigurations { get; }
		public IEnumerable<OtherDeviceConfigurationData> SpeakerConfigurations { get; }
	}
}
