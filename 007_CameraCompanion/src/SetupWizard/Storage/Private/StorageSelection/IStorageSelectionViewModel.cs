/*
 * Storage selection screen state: storage spaces and unassigned slot items live in concurrent
 * observable collections, and a command assigns items.
 */
using System.Windows.Input;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using CameraCompanion.SetupWizard.Storage.Private.StorageSelection.Space;
using CameraCompanion.SetupWizard.Storage.Private.StorageSelection.Space.Slot;

namespace CameraCompanion.SetupWizard.Storage.Private.StorageSelection
{
    interface IStorageSelectionViewModel
    {
        ICommand AssignItemCommand { get; }
        IConcurrentObservableCollection<IStorageSpaceViewModel> StorageSpaces { get; }
        IConcurrentObservableCollection<ISlotItemViewModel> UnassignedItems { get; }
        /// <summary>
        /// Unassigned items are added per camera and video source index.
        /// </summary>
        void AddUnassignedItem(WizardCamera wizardCamera, uint videoSourceIndex);
    }
}
