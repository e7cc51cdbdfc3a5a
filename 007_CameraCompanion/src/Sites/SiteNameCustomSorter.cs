/*
 * Orders site names by how well they match a search filter. Names equal to the filter, ignoring
 * case, come first, then names that start with it. The rest are ordered by where the filter first
 * appears in them, and nulls go last.
 */
using System;
using System.Collections.Generic;
using Telvonex.Core.Contracts;

namespace CameraCompanion.Sites
{
	internal class SiteNameCustomSorter : IComparer<string>
	{
		private readonly string currentFilter;

		public SiteNameCustomSorter(string currentFilter)
		{
			Parameter.RequiresNotNull(currentFilter);

			this.currentFilter = currentFilter;
		}

		public int Compare(string x, string y)
		{
			if (x == null)
			{
				return 1;
			}

			if (y == null)
			{
				return -1;
			}

			string xString = x.ToUpperInvariant();
			string yString = y.ToUpperInvariant();
			string filter = currentFilter.ToUpperInvariant();

			bool xStringEqualsFilter = xString.Equals(filter, StringComparison.OrdinalIgnoreCase);
			bool yStringEqualsFilter = yString.Equals(filter, StringComparison.OrdinalIgnoreCase);

			if (xStringEqualsFilter)
			{
				if (!yStringEqualsFilter)
				{
					return -1;
				}
				return 0;
			}
			if (yStringEqualsFilter)
			{
				return 1;
			}

			bool xStringStartsWithFilter = xString.StartsWith(filter, StringComparison.CurrentCulture);
			bool yStringStartsWithFilter = yString.StartsWith(filter, StringComparison.CurrentCulture);

			if (xStringStartsWithFilter)
			{
				if (!yStringStartsWithFilter)
				{
					return -1;
				}
				// Two names in the same tier compare as equal, so their relative order is left to
				// the sort.
				return 0;
			}
			if (yStringStartsWithFilter)
			{
				return 1;
			}

			// A name without the filter gets -1 from IndexOf and so sorts ahead of names
			// containing it. With filter "AB", "XYZ" (-1) comes before "XAB" (1).
			int xLocationOfFilter = xString.IndexOf(filter, StringComparison.CurrentCulture);
			int yLocationOfFilter = yString.IndexOf(filter, StringComparison.CurrentCulture);

			if (xLocationOfFilter < yLocationOfFilter)
			{
				return -1;
			}
			if (xLocationOfFilter > yLocationOfFilter)
			{
				return 1;
			}
			return 0;
		}
	}
}
