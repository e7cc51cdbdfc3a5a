/*
 * Models SD card storage as an open list that grows by one provider-made slot per camera assigned
 * through TryAddOrReplace(camera), which always succeeds.
 */
using System;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.UIDispatcher;
using CameraCompanion.Properties;
using CameraCompanion.SetupWizard.Storage.Private.StorageSelection.Space.Slot;

namespace CameraCompanion.SetupWizard.Storage.Private.StorageSelection.Space
{
    internal class SdCardStorageSpaceViewModel : StorageSpaceViewModelBase
    {
        private readonly Func<ISlotItemViewModel> slotProvider;
        
        public SdCardStorageSpaceViewModel(Func<ISlotItemViewModel> slotProvider, IDispatcherService dispatcherService) : base(Resources.StorageSpace_SDCard, dispatcherService)
        {
            this.slotProvider = slotProvider;
        }

        public override bool TryAddOrReplace(WizardCamera camera, uint videoSourceIndex, string name)
        {
            var newItem = this.slotProvider();
            newItem.Assign(camera, videoSourceIndex,true);
            this.Items.Add(newItem);
            return true;
        }

        /// <summary>
        /// Dropped items are always refused, so drag and drop never moves an existing item onto the
        /// SD card.
        /// </summary>
        public override bool TryAddOrReplace(ISlotItemViewModel item)
        {
            return false;
        }

        public override void Remove(ISlotItemViewModel item)
        {
            // Unlike the recorder, no replacement slot is added, so the list shrinks by one.
            this.Items.Remove(item);
        }

        /// <summary>
        /// Drag highlighting has no effect on this space.
        /// </summary>
        public override void Highlight(bool enable, PairingStatus pairingStatus)
        {
            
        }
    }
}
