/*
 * Rejects a site name that is blank or whitespace, or whose trimmed form is already used by
 * another site. The matching error text is left in ErrorMessage.
 */
using System.Linq;
using Telvonex.UI.Mvvm.Validation;

namespace CameraCompanion.Sites.Name.Private
{
	internal class SiteNameValidationRule : IValidationRule
	{
		private readonly ISiteService siteService;

		public SiteNameValidationRule(ISiteService siteService)
		{
			this.siteService = siteService;
		}

		public string ErrorMessage { get; private set; }

		public bool Validate(object value)
		{
			string siteName = value as string;
			if (string.IsNullOrWhiteSpace(siteName))
			{
				ErrorMessage = Properties.Resources.CreateSite_EmptySiteName;
				return false;
			}
			
			if (!IsUniqueSiteName(siteName.Trim()))
			{
				ErrorMessage = Properties.Resources.CreateSite_UniqueSiteName;
				return false;
			}
			return true;
		}
		
		private bool IsUniqueSiteName(string name)
		{
			// A clash is excused only when the current site has that same name, so re-entering the
			// current name passes. The comparison is ordinal and case-sensitive.
			return siteService.Sites.All(site => site.Name != name ||
			                                     (site.Name == name &&
			                                      siteService.TryGetCurrentSite(out var currentSite) &&
			                                      currentSite.Name == name ));
		}
	}
}
