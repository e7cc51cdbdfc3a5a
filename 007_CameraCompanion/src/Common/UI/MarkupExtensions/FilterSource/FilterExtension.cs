/*
 * Produces a FilterEventHandler for XAML, such as for a CollectionViewSource Filter event, built
 * from the IFilter entries listed as content. An item is accepted only when every filter accepts
 * it. The filters are checked in order, and checking stops at the first rejection. An empty
 * Filters collection accepts every item.
 */
namespace CameraCompanion.Common.UI.MarkupExtensions.FilterSource
{
	using System;
	using System.Collections.ObjectModel;
	using System.Windows;
	using System.Windows.Data;
	using System.Windows.Markup;

	[ContentProperty(nameof(Filters))]
	public class FilterExtension : MarkupExtension
	{
		public Collection<IFilter> Filters { get; } = new Collection<IFilter>();

		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			// Filters is read each time the handler runs, so filters added after ProvideValue
			// still apply.
			return new FilterEventHandler((s, e) =>
			{
				foreach(var filter in this.Filters)
				{
					if (filter.Filter(e.Item) == false)
					{
						e.Accepted = false;
						return;
					}
				}

				e.Accepted = true;
			});
		}
	}
}
