/*
 * Keeps a bound IList in step with a ListBox's multi-selection through an attached property. When
 * the property is assigned a non-empty list, that list's items become the ListBox selection. From
 * then on, each SelectionChanged removes deselected items from the list and appends newly selected
 * ones. An empty list leaves the existing selection untouched, and a null value detaches the
 * handler.
 */
namespace CameraCompanion.Common.UI.DependencyProperties
{
	using System.Collections;
	using System.Windows;
	using System.Windows.Controls;

	internal static class SelectedItemsListBoxBehavior
	{
		public static readonly DependencyProperty SelectedItemsProperty =
			DependencyProperty.RegisterAttached("SelectedItems", typeof(IList), typeof(SelectedItemsListBoxBehavior), new PropertyMetadata(null, OnPropertyChanged));

		public static IList GetSelectedItems(ListBox obj)
		{
			return (IList)obj.GetValue(SelectedItemsProperty);
		}

		public static void SetSelectedItems(ListBox obj, IList value)
		{
			obj.SetValue(SelectedItemsProperty, value);
		}

		private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is ListBox boundListBox)
			{
				// The handler is detached first, so repeated assignments never stack handlers. It
				// also stays detached while the selection is seeded below, so seeding does not
				// echo the same items back into the list.
				boundListBox.SelectionChanged -= OnListBoxSelectionChanged;
			}

			var value = e.NewValue;
			if (value is IList listToBind && d is ListBox listBox)
			{
				if (listToBind.Count > 0)
				{
					listBox.SelectedItems.Clear();

					foreach (var entry in listToBind)
					{
						listBox.SelectedItems.Add(entry);
					}
				}

				// A single handler is kept per ListBox and always writes to the currently bound list.
				listBox.SelectionChanged += OnListBoxSelectionChanged;
			}
		}

		private static void OnListBoxSelectionChanged(object sender, SelectionChangedEventArgs e2)
		{
			// The list is looked up on every change, so it always uses the list assigned most
			// recently.
			var listToBind = GetSelectedItems((ListBox)sender);
			if (listToBind == null)
			{
				return;
			}

			// Removals are applied before additions. For example, switching the selection from A
			// to B removes A and then appends B.
			if (e2.RemovedItems != null)
			{
				foreach (var item in e2.RemovedItems)
				{
					listToBind.Remove(item);
				}
			}

			if (e2.AddedItems != null)
			{
				foreach (var item in e2.AddedItems)
				{
					listToBind.Add(item);
				}
			}
		}
	}
}
