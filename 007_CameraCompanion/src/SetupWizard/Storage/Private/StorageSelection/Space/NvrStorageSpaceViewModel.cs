/*
 * Models a recorder as a fixed row of slots for the wizard's storage step. The constructor fills
 * Items with one provider slot per configured slot, and each change made here keeps that count:
 * TryAddOrReplace fills or replaces a free slot, and Remove puts a fresh provider slot in the gap.
 * Highlight marks the slot a dragged camera would land on and resets every slot when the drag
 * ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.UIDispatcher;
using CameraCompanion.Cameras;
using CameraCompanion.Devices.NetworkSettings.NetworkAddress;
using CameraCompanion.Properties;
using CameraCompanion.SetupWizard.Storage.Private.StorageSelection.Space.Slot;
using Common;

namespace CameraCompanion.SetupWizard.Storage.Private.StorageSelection.Space
{
    internal class NvrStorageSpaceViewModel : StorageSpaceViewModelBase, INvrStorageSpaceViewModel
    {
        private readonly Func<ISlotItemViewModel> slotProvider;

        public NvrStorageSpaceViewModel(NvrStorageSpaceViewModelParameters parameters, Func<ISlotItemViewModel> slotProvider, IDispatcherService dispatcherService) : base(parameters.Name, dispatcherService)
        {
            Parameter.RequiresNotNull(parameters);
            this.slotProvider = slotProvider;
            this.SerialNumber = parameters.SerialNumber;
            this.SupportsDiskCgi = parameters.SupportsDiskCgi;
            this.Ipv4Info = parameters.Ipv4Info;

            // A Slots value of 0 gives no slots, and a negative one makes Enumerable.Range throw,
            // since the parameters do not check it.
            List<ISlotItemViewModel> slots = Enumerable.Range(0, parameters.Slots).Select(_ => slotProvider()).ToList();

            this.Items.AddRange(slots);
        }

        public SerialNumber SerialNumber { get; }


        public bool SupportsDiskCgi { get; }
        
        public Ipv4Info Ipv4Info { get; }

        public override bool TryAddOrReplace(WizardCamera camera, uint videoSourceIndex, string name)
        {
            // The camera is written into the first free slot in place; with none, nothing changes
            // and false is returned.
            var free = this.Items.FirstOrDefault(i => i.SlotType == SlotType.Free);
            free?.Assign(camera, videoSourceIndex, true);
            return free != null;
        }

        public override bool TryAddOrReplace(ISlotItemViewModel itemToAdd)
        {
            // Only items needing pairing are checked against this recorder's disk CGI support; any
            // status but Ok refuses them.
            if (itemToAdd.RequiresPairing)
            {
                if (itemToAdd.CanBePaired(this.SupportsDiskCgi) != PairingStatus.Ok)
                {
                    return false;
                }
            }

            // Unavailable items take the last free slot and all others the first, which keeps
            // unavailable items toward the end.
            var free = itemToAdd.SlotType == SlotType.Unavailable
                           ? this.Items.LastOrDefault(i => i.SlotType == SlotType.Free)
                           : this.Items.FirstOrDefault(i => i.SlotType == SlotType.Free);

            if (free != null)
            {
                // The free slot object is swapped for the dropped item itself, so that same
                // instance can later be removed.
                this.Items.Replace(free, itemToAdd);
            }

            return free != null;
        }

        public override void Remove(ISlotItemViewModel item)
        {
            if (this.Items.Contains(item))
            {
                this.Items.Remove(item);
                // The refill goes just before the first Unavailable slot, or at the end when there
                // is none. Example: removing A from [A, Free, Unavailable] leaves the first
                // Unavailable at index 1, giving [Free, new, Unavailable].
                ISlotItemViewModel newItem = this.slotProvider();
                ISlotItemViewModel firstUnavailable = this.Items.FirstOrDefault(i => i.SlotType == SlotType.Unavailable);
                int index = this.Items.IndexOf(firstUnavailable);

                if (index == -1)
                {
                    this.Items.Add(newItem);
                }
                else
                {
                    this.Items.Insert(index, newItem);
                }
            }
        }

        public override void Highlight(bool enable, PairingStatus pairingStatus)
        {
            if (enable)
            {
                // Only the first free slot, the one a drop of a non-Unavailable item would fill,
                // is marked; with no free slot nothing changes.
                var slot = this.Items.FirstOrDefault(i => i.SlotType == SlotType.Free);
                if (slot == null) { return; }

                slot.IsHighlighted = true;
                slot.IsSupported = pairingStatus == PairingStatus.Ok;
                // Each failing status gets its own message resource; other non-Ok statuses keep
                // the slot unsupported with its message unchanged.
                if (pairingStatus == PairingStatus.CannotPairWithAcr)
                {
                    slot.UnsupportedStorageMessage = Resources.AddDevice_UnsupportedDevice_MustBeS3008;
                    return;
                }

                if (pairingStatus == PairingStatus.CannotPairWithS3008)
                {
                    slot.UnsupportedStorageMessage = Resources.AddDevice_UnsupportedDevice_MustBeAcr;
                    return;
                }

                if (pairingStatus == PairingStatus.DifferentSubnets)
                {
                    slot.UnsupportedStorageMessage = Resources.AddDevice_UnsupportedDevice_RecorderOnDifferentSubnet;
                }
            }
            else
            {
                // Turning highlighting off resets every slot and clears all messages.
                foreach (var item in this.Items)
                {
                    item.IsHighlighted = false;
                    item.IsSupported = pairingStatus == PairingStatus.Ok;
                    item.UnsupportedStorageMessage = string.Empty;
                }
            }
        }
    }

    internal class NvrStorageSpaceViewModelParameters
    {
        public NvrStorageSpaceViewModelParameters(SerialNumber serialNumber, string name, int slots, bool supportsDiskCgi, Ipv4Info ipv4Info)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);
            Parameter.RequiresNotNullOrWhiteSpace(name);

            this.SerialNumber = serialNumber;
            this.Name = name;
            this.Slots = slots;
            this.SupportsDiskCgi = supportsDiskCgi;
            this.Ipv4Info = ipv4Info;
        }

        public SerialNumber SerialNumber { get; }

        public string Name { get; }

        public int Slots { get; }
        
        public bool SupportsDiskCgi { get; }
        
        public Ipv4Info Ipv4Info { get; }
    }
}
