/*
 * Accepts an item when the value of its named property, read by reflection, equals any entry in
 * Values.
 */
namespace CameraCompanion.Common.UI.MarkupExtensions.FilterSource
{
	using System.Collections.ObjectModel;
	using System.Windows;

	public class PropertyFilter : DependencyObject, IFilter
	{
		public static readonly DependencyProperty PropertyNameProperty =
			DependencyProperty.Register(nameof(PropertyName), typeof(string), typeof(PropertyFilter), new UIPropertyMetadata());

		public string PropertyName
		{
			get => (string)this.GetValue(PropertyNameProperty);
			set => this.SetValue(PropertyNameProperty, value);
		}

		public Collection<object> Values { get; } = new Collection<object>();

		public bool Filter(object item)
		{
			// The property is looked up on the item's runtime type. If no public property has that
			// name, the lookup yields null and the GetValue call throws.
			var itemValue = item.GetType().GetProperty(this.PropertyName).GetValue(item, null);

			foreach (var value in Values)
			{
				// Static Equals treats two nulls as equal and compares boxed values by value, so
				// an int 3 matches a Values entry 3 but not the string "3".
				if (Equals(itemValue, value))
				{
					return true;
				}
			}

			// With an empty Values collection, every item is rejected.
			return false;
		}
	}
}
