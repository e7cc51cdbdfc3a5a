using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.UIDispatcher;
using CameraCompanion.SetupWizard.Storage.Private.StorageSelection.Space.Slot;

namespace CameraCompanion.SetupWizard.Storage.Private.StorageSelection.Space
{
    /// <summary>
    /// Abstract base for a storage space in the storage selection step. It holds a non-blank
    /// display name and a collection of slot item view models built with the dispatcher service.
    /// Subclasses decide how cameras or items are added or replaced, how items are removed, and how
    /// highlighting by pairing status works.
    /// </summary>
    internal abstract class StorageSpaceViewModelBase : ViewModelBase, IStorageSpaceViewModel
    {
        public string Name { get; }

        public IConcurrentObservableCollection<ISlotItemViewModel> Items { get; }

        protected StorageSpaceViewModelBase(string name, IDispatcherService dispatcherService)
        {
            // The name is checked before it is stored; any other check or behaviour here belongs
            // to the contract helper.
            name.RequiresNotNullOrWhiteSpace();
            Name = name;
            // The collection is created once here and its reference never changes; subclasses
            // change only its contents.
            Items = new ConcurrentObservableCollection<ISlotItemViewModel>(dispatcherService);
        }

        /// <summary>
        /// Adds a camera for a given video source index under a given name; the bool reports
        /// whether it was placed.
        /// </summary>
        public abstract bool TryAddOrReplace(WizardCamera camera, uint videoSourceIndex, string name);
        public abstract bool TryAddOrReplace(ISlotItemViewModel item);
        public abstract void Remove(ISlotItemViewModel item);
        public abstract void Highlight(bool enable, PairingStatus pairingStatus);
    }
}
