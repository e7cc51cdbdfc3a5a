/*
 * The finished site sheet: header values plus three row lists, filled in by
 * ConfigurationSheetBuilder.
 */
using System.Collections.Generic;
using System.Drawing;
using Telvonex.Core.Contracts;

namespace CameraCompanion.Sites.ConfigurationSheet
{
	public class SiteSheetData
	{
		/// <summary>
		/// The lists are created empty by the property initializers, before the constructor body
		/// runs. The builder then adds a header row and the data rows to each.
		/// </summary>
		public IList<CameraSheetData> CameraSheetData { get; } = new List<CameraSheetData>();
		/// <summary>
		/// The NVR and speaker lists are typed as the base DeviceSheetData, so header rows and
		/// device rows can share one list.
		/// </summary>
		public IList<DeviceSheetData> NvrSheetData { get; } = new List<DeviceSheetData>();
		public IList<DeviceSheetData> SpeakerSheetData { get; } = new List<DeviceSheetData>();

		/// <summary>
		/// Blank text or a null logo makes the constructor throw.
		/// </summary>
		public SiteSheetData(string siteName, string productName, string productVersion, Image companyLogo)
		{
			Parameter.RequiresNotNullOrWhiteSpace(siteName, nameof(siteName));
			Parameter.RequiresNotNullOrWhiteSpace(productName, nameof(productName));
			Parameter.RequiresNotNullOrWhiteSpace(productVersion, nameof(productVersion));
			Parameter.RequiresNotNull(companyLogo, nameof(companyLogo));
			
			SiteName = siteName;
			ProductName = productName;
			ProductVersion = productVersion;
			CompanyLogo = companyLogo;
		}

		public string ProductName { get; }
		public string ProductVersion { get; }
		public Image CompanyLogo { get; }
		public string SiteName { get; }
	}
}
