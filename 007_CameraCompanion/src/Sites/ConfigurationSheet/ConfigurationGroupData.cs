/*
 * A titled group of text lines used to build a device's configuration sheet.
 */
using System.Collections.Generic;
using Telvonex.Core.Contracts;

namespace CameraCompanion.Sites.ConfigurationSheet
{
	public class ConfigurationGroupData
	{
		/// <summary>
		/// Copies categoryData into a new list, so later changes to the caller's array do not reach
		/// CategoryData.
		/// </summary>
		public ConfigurationGroupData(string category, params string[] categoryData)
		{
			Parameter.RequiresNotNull(category, nameof(category));

			Category = category;
			CategoryData = new List<string>(categoryData);
		}

		public string Category { get; }
		public IList<string> CategoryData { get; }
	}
}
