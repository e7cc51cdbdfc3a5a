/*
 * Builds the complete site sheet. It creates the header with the site name, product name, product
 * version and logo, then adds three device sections in a fixed order: cameras, NVRs and speakers.
 * Turning each device's configuration into rows is passed to the injected camera, NVR and
 * other-device builders. Each section starts with its own header row, followed by one entry for
 * each configuration in input order. The builder keeps no state between calls, apart from its
 * injected services.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Common.Extensions;
using Common.Settings;
using CameraCompanion.Sites;
using CameraCompanion.Sites.ConfigurationSheet.Private.CameraSheet;
using CameraCompanion.Sites.ConfigurationSheet.Private.NvrSheet;
using CameraCompanion.Sites.ConfigurationSheet.Private.OtherDevicesSheet;

namespace CameraCompanion.Sites.ConfigurationSheet.Private
{
	internal class ConfigurationSheetBuilder : IConfigurationSheetBuilder
	{
		#region Constants

		/// <summary>
		/// Resource path inside this assembly, built from the assembly's own name. For example,
		/// "LogoTransparent" fills {0} to point at UI/Images/LogoTransparent.png.
		/// </summary>
		private static readonly string PngImagePathFormat = "/" + Assembly.GetExecutingAssembly().GetName().Name + ";Component/UI/Images/{0}.png";
		private static readonly string ConfigurationSheetLogoPath = string.Format(PngImagePathFormat, "LogoTransparent");

		#endregion

		#region Fields

		private readonly ISiteService siteService;
		private readonly IVersionInfo versionInfo;
		private readonly ICameraConfigurationSheetBuilder cameraConfigurationSheetBuilder;
		private readonly INvrConfigurationSheetBuilder nvrConfigurationSheetBuilder;
		private readonly IOtherDeviceConfigurationSheetBuilder otherDeviceConfigurationSheetBuilder;

		#endregion

		#region Constructors

		/// <summary>
		/// The arguments are stored without null checks, so a missing builder fails only when its
		/// section is built.
		/// </summary>
		public ConfigurationSheetBuilder(ISiteService siteService, IVersionInfo versionInfo, ICameraConfigurationSheetBuilder cameraConfigurationSheetBuilder, INvrConfigurationSheetBuilder nvrConfigurationSheetBuilder, IOtherDeviceConfigurationSheetBuilder otherDeviceConfigurationSheetBuilder)
		{
			this.cameraConfigurationSheetBuilder = cameraConfigurationSheetBuilder;
			this.nvrConfigurationSheetBuilder = nvrConfigurationSheetBuilder;
			this.otherDeviceConfigurationSheetBuilder = otherDeviceConfigurationSheetBuilder;
			this.siteService = siteService;
			this.versionInfo = versionInfo;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Throws through SiteSheetData when no logo resource is found, because ImageStreamService
		/// raises FileNotFoundException.
		/// </summary>
		public SiteSheetData BuildSiteSheetData(SiteConfigurationData siteConfigurationData)
		{
			// The bool result is ignored. When no site is current, site stays null and the name
			// falls back to the "no site selected" resource. A site whose own name is blank would
			// still fail the SiteSheetData check.
			siteService.TryGetCurrentSite(out Site site);
			// ToString(3) keeps only the first three version parts, so a four-part version a.b.c.d
			// is shown as a.b.c.
			var siteSheetData = new SiteSheetData(site?.Name ?? Properties.Resources.ConfigSheet_NoSiteSelected, versionInfo.Value.ProductName, versionInfo.Value.ProductVersion.ToString(3), new Bitmap(ImageStreamService.GetImageStream(ConfigurationSheetLogoPath)));
			AddCameraConfigurationsData(siteSheetData, siteConfigurationData.CameraConfigurations);
			AddNvrConfigurationsData(siteSheetData, siteConfigurationData.NvrConfigurations);
			AddSpeakerConfigurationsData(siteSheetData, siteConfigurationData.SpeakerConfigurations);

			return siteSheetData;
		}

		private void AddCameraConfigurationsData(SiteSheetData siteSheetData, IEnumerable<CameraConfigurationData> cameraConfigurations)
		{
			// The header row must be added before the data rows, so that it stays first in the
			// list.
			siteSheetData.CameraSheetData.Add(new CameraHeaderSheetData());
			siteSheetData.CameraSheetData.AddRange(from x in cameraConfigurations select cameraConfigurationSheetBuilder.BuildCameraSheetData(x));
		}

		private void AddNvrConfigurationsData(SiteSheetData siteSheetData, IEnumerable<NvrConfigurationData> nvrConfigurations)
		{
			siteSheetData.NvrSheetData.Add(new NvrHeaderSheetData());
			siteSheetData.NvrSheetData.AddRange(from x in nvrConfigurations select nvrConfigurationSheetBuilder.BuildNvrSheetData(x));
		}
		
		/// <summary>
		/// Speaker configurations are turned into rows by the general other-device builder and its
		/// header type.
		/// </summary>
		private void AddSpeakerConfigurationsData(SiteSheetData siteSheetData, IEnumerable<OtherDeviceConfigurationData> speakerConfigurations)
		{
			siteSheetData.SpeakerSheetData.Add(new OtherDeviceHeaderSheetData());
			siteSheetData.SpeakerSheetData.AddRange(from x in speakerConfigurations select otherDeviceConfigurationSheetBuilder.BuildOtherDeviceSheetData(x));
		}

		#endregion
	}
}
