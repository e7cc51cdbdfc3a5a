/*
 * Code-behind for the list of privacy masks. Once the list box has loaded, it watches the list's
 * items. An added item becomes selected, and when that item's container loads, the first TextBox
 * inside it gets keyboard focus so the new mask's name can be typed at once. Any selection change
 * clears keyboard focus.
 */
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using CameraCompanion.Cameras.ImageSettings.Private.Controls;
using CameraCompanion.Common.Utility;
using CameraCompanion.Common.Utility.Private;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.PrivacyMask
{
    internal partial class PrivacyMaskSettingsGroup : ImageSettingBaseView
    {
        private static readonly IWpfKeyboard FocusHandler = new WpfKeyboard();

        public PrivacyMaskSettingsGroup()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clicking an item selects it, so the selection follows the mouse.
        /// </summary>
        private void SelectCurrentItem(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            ((ListBoxItem)sender).IsSelected = true;
        }

        private void ListBox_OnLoaded(object sender, RoutedEventArgs e)
        {
            ListBox.ItemContainerGenerator.ItemsChanged += ListBoxItemsChanged;
            ListBox.SelectionChanged += ListBoxSelectionChanged;
        }

        private void ListBoxItemsChanged(object sender, ItemsChangedEventArgs e)
        {
            // Removals and resets are ignored; only additions move the selection.
            if (e.Action != NotifyCollectionChangedAction.Add)
            {
                return;
            }

            // The new item is taken to be the last one, because Masks.Add in the view model
            // appends.
            ListBox.SelectedIndex = ListBox.Items.Count - 1;

            var addedListBoxItem = ListBox.ItemContainerGenerator.ContainerFromIndex(ListBox.SelectedIndex) as ListBoxItem;
            if (addedListBoxItem != null)
            {
                addedListBoxItem.Loaded += AddedListBoxItemLoaded;
            }

        }

        private static void AddedListBoxItemLoaded(object sender, RoutedEventArgs e)
        {
            var listBoxItem = (ListBoxItem)sender;
            var inputBox = listBoxItem.TryFindChild<TextBox>();
            if (inputBox != null)
            {
                Keyboard.Focus(inputBox);
            }

            // The handler detaches itself, so focus is taken only on the item's first load.
            listBoxItem.Loaded -= AddedListBoxItemLoaded;
        }

        private static void ListBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            FocusHandler.ClearFocus();
        }
    }
}
