/*
 * Accepts or rejects items by their exact runtime type, either as a blacklist or as a whitelist of
 * Items.
 */
namespace CameraCompanion.Common.UI.MarkupExtensions.FilterSource
{
	using System;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Windows;

	public class TypeFilter : DependencyObject, IFilter
	{
		public Collection<Type> Items { get; } = new Collection<Type>();

		public TypeFilterMode Mode { get; set; }

		public bool Filter(object item)
		{
			var itemType = item.GetType();

			if (this.Mode == TypeFilterMode.Blacklist)
			{
				// This is exact type equality, so subclasses of a listed type are not matched. An
				// empty Items list accepts everything here.
				return this.Items.All(v => v != itemType);
			}

			if (this.Mode == TypeFilterMode.Whitelist)
			{
				// An empty Items list rejects everything in whitelist mode.
				return this.Items.Any(v => v == itemType);
			}

			throw new InvalidOperationException($"Unsupported {nameof(TypeFilterMode)} '{this.Mode}'");
		}
	}
}
