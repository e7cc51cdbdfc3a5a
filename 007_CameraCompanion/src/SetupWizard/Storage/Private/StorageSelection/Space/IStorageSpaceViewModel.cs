/*
 * A storage space holding slot items in a concurrent observable collection; adding may replace and
 * reports a bool, and highlighting carries a PairingStatus.
 */
using Telvonex.UI.Mvvm.ConcurrentCollection;
using CameraCompanion.SetupWizard.Storage.Private.StorageSelection.Space.Slot;

namespace CameraCompanion.SetupWizard.Storage.Private.StorageSelection.Space
{
    interface IStorageSpaceViewModel
    {
        IConcurrentObservableCollection<ISlotItemViewModel> Items { get; }
        bool TryAddOrReplace(ISlotItemViewModel item);
        void Remove(ISlotItemViewModel item);
        void Highlight(bool enable, PairingStatus pairingStatus);
    }
}
