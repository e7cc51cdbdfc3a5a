/*
 * Chooses the template that renders a slot, based on the slot item's SlotType. There is one
 * template property for each of the four slot types. Items that are not SlotItemViewModel, and any
 * unlisted slot type, fall back to the Free template.
 */
using System.Windows;
using System.Windows.Controls;

namespace CameraCompanion.SetupWizard.Storage.Private.StorageSelection.Space.Slot
{
    internal class SlotItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate Free { get; set; }

        public DataTemplate Unavailable { get; set; }

        public DataTemplate Occupied { get; set; }

        public DataTemplate Locked { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            SlotItemViewModel slotItemViewModel = item as SlotItemViewModel;
            if (slotItemViewModel == null)
            {
                // A null item also ends up here, because the as-cast yields null.
                return Free;
            }

            return slotItemViewModel.SlotType switch
            {
                SlotType.Free => Free,
                SlotType.Unavailable => Unavailable,
                SlotType.Occupied => Occupied,
                SlotType.Locked => Locked,
                _ => Free
            };
        }
    }
}
