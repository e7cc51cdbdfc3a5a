/*
 * Lists an enum's values, leaving out any value named "unknown" in any letter case. Throws
 * ArgumentException when the given type is not an enum.
 */
using System;
using System.Linq;

namespace CameraCompanion.Sites.UserAccess
{
	internal sealed class EnumDataProvider
	{
		public static Array ExcludeUnknownValue(Type enumType)
		{
			if( !enumType.IsEnum )
			{
				throw new ArgumentException("Expected an enum type", nameof(enumType));
			}

			return Enum.GetValues(enumType)
				.Cast<object>()
				.Where(x => !x.ToString().Equals("unknown", StringComparison.OrdinalIgnoreCase))
				.ToArray();
		}
	}
}
