/*
 * Holds the storage choices of the setup wizard: a pool of unassigned camera slot items and a list
 * of storage spaces they can be placed in. Items enter the pool through AddUnassignedItem, move by
 * drag and drop through AssignItemCommand, and are placed in bulk by AutoAssignCommand, while
 * DragCommand drives highlighting during a drag. GetPairingStatus is the shared gate: a drop or
 * automatic placement into a space goes ahead only when it reports Ok. A successful drop removes
 * the item from every other place that held it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using CameraCompanion.Cameras;
using CameraCompanion.Common.UI.DragDrop;
using Common.Net;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.UIDispatcher;
using Common;

using CameraCompanion.SetupWizard.Storage.Private.StorageSelection.Space;
using CameraCompanion.SetupWizard.Storage.Private.StorageSelection.Space.Slot;

namespace CameraCompanion.SetupWizard.Storage.Private.StorageSelection
{
    internal class StorageSelectionViewModel : ViewModelBase, IStorageSelectionViewModel
    {
        /// <summary>
        /// Creates the slot item for each camera added to the pool.
        /// </summary>
        private readonly Func<SlotItemViewModel> slotItemProvider;

        public StorageSelectionViewModel(Func<SlotItemViewModel> slotItemProvider, IDispatcherService dispatcherService)
        {
            this.slotItemProvider = slotItemProvider;
            this.AssignItemCommand = new RelayCommand(AssignItem);
            this.AutoAssignCommand = new RelayCommand(AutoAssign);
            this.DragCommand = new RelayCommand(p => this.HighlightWhenDragging((DragParameters)p));
            this.StorageSpaces = new ConcurrentObservableCollection<IStorageSpaceViewModel>(dispatcherService);
            this.UnassignedItems = new ConcurrentObservableCollection<ISlotItemViewModel>(dispatcherService);
        }

        public ICommand AssignItemCommand { get; }
        public ICommand AutoAssignCommand { get; }
        public ICommand DragCommand { get; }


        public IConcurrentObservableCollection<IStorageSpaceViewModel> StorageSpaces { get; }

        public bool HasStorageSpaces => StorageSpaces.Any();

        public IConcurrentObservableCollection<ISlotItemViewModel> UnassignedItems { get; }

        public bool HighlightUnassigned
        {
            get => Get<bool>();
            set => Set(value);
        }

        public void AddUnassignedItem(WizardCamera wizardCamera, uint videoSourceIndex)
        {
            var slotItem = this.slotItemProvider();
            // Spaces assign with true as the third argument, the pool with false.
            slotItem.Assign(wizardCamera, videoSourceIndex, false);
            this.UnassignedItems.Add(slotItem);
        }

        private void AssignItem(object obj)
        {
            if (obj is not DragAndDropParameter dragAndDropParameter) { return; }

            if (dragAndDropParameter.DroppedItem is ISlotItemViewModel item)
            {
                if (dragAndDropParameter.DroppedOn is IStorageSpaceViewModel storageSpace)
                {
                    // A drop onto a space happens only when pairing and subnet checks pass, the
                    // item is not already there and the space accepts it; the item is removed from
                    // other spaces and the pool only after the add succeeds, so a refused drop
                    // leaves it where it was.
                    if (GetPairingStatus(item, storageSpace) == PairingStatus.Ok)
                    {
                        if (!storageSpace.Items.Contains(item) && storageSpace.TryAddOrReplace(item))
                        {
                            foreach (IStorageSpaceViewModel space in StorageSpaces.Except(new[] { storageSpace }))
                            {
                                space.Remove(item);
                            }
                            this.UnassignedItems.Remove(item);
                        }
                    }
                }

                // A drop onto this view model itself returns the item to the pool: every space is
                // asked to remove it, and it is added once, skipped if it is already in the pool.
                if (dragAndDropParameter.DroppedOn.Equals(this) && !this.UnassignedItems.Contains(item))
                {
                    foreach (IStorageSpaceViewModel space in StorageSpaces)
                    {
                        space.Remove(item);
                    }
                    this.UnassignedItems.Add(item);
                }
            }
        }

        private void HighlightWhenDragging(DragParameters parameters)
        {
            object item = parameters.DragItem;
            if (item is ISlotItemViewModel dragItem)
            {
                foreach (IStorageSpaceViewModel space in StorageSpaces)
                {
                    // Spaces already holding an item with the dragged serial number, such as the
                    // one it is dragged from, get no highlight call; the rest are highlighted on
                    // drag start and reset on drag end, each with its own pairing status.
                    if (space.Items.All(i => i.SerialNumber != dragItem.SerialNumber))
                    {
                        space.Highlight(parameters.IsStarting, GetPairingStatus(dragItem, space));
                    }
                }
                this.HighlightUnassigned = parameters.IsStarting;
            }
        }

        private void AutoAssign()
        {
            // Mini cameras come first, then items that require pairing, so they claim free slots
            // before the rest; the list is a copy, so items can leave UnassignedItems during the
            // loop.
            var itemsToAdd = this.UnassignedItems.OrderByDescending(s => HardwareSupport.IsMiniCamera(s.HardwareId)).ThenByDescending(s => s.RequiresPairing)
                             .ToList();
            // Only spaces with at least one free slot are candidates, ordered by most free slots;
            // the queue is built once, so it keeps its order as slots fill. Example: spaces with
            // 3, 0 and 1 free slots give a queue of the 3 then the 1.
            var noneFullNvrQueue = this.StorageSpaces.Where(n => n.Items.Any(slot => slot.SlotType == SlotType.Free))
                                       .OrderByDescending(n => n.Items.Count(slot => slot.SlotType == SlotType.Free)).ToList();

            foreach (ISlotItemViewModel item in itemsToAdd)
            {
                List<(IStorageSpaceViewModel storageSpace, StorageCompatibility compatible)> compatibleStorageSpaces =
                    new List<(IStorageSpaceViewModel, StorageCompatibility)>();

                // Each candidate is graded for this item: non-recorders are never chosen, and a
                // recorder is NotCompatible when it supports disk CGI and sits on another subnet
                // or when a needed pairing fails, OkButNotOptimal when only the subnet differs,
                // and Optimal otherwise.
                foreach (IStorageSpaceViewModel nvr in noneFullNvrQueue)
                {
                    if (nvr is NvrStorageSpaceViewModel nvrStorageSpaceViewModel)
                    {
                        bool acrFromCameraSupportsDiskCgi = nvrStorageSpaceViewModel.SupportsDiskCgi;
                        bool deviceIsOnDifferentSubnet = !NetworkUtilities.IsIpv4AddressesInSameSubnet(item.Ipv4Address,
                                                                                            nvrStorageSpaceViewModel.Ipv4Info
                                                                                                                    .Address,
                                                                                            nvrStorageSpaceViewModel
                                                                                                .Ipv4Info.SubnetMask);
                        
                        if (acrFromCameraSupportsDiskCgi && deviceIsOnDifferentSubnet)
                        {
                            compatibleStorageSpaces.Add((nvrStorageSpaceViewModel, StorageCompatibility.NotCompatible));
                        }
                        else
                        {
                            if (item.RequiresPairing && item.CanBePaired(nvrStorageSpaceViewModel.SupportsDiskCgi) != PairingStatus.Ok)
                            {
                                //Can't auto pair video and s3008 firmware does not support pairing.
                                compatibleStorageSpaces.Add((nvrStorageSpaceViewModel, StorageCompatibility.NotCompatible));
                            }
                            else
                            {
                                if (deviceIsOnDifferentSubnet)
                                {
                                    compatibleStorageSpaces.Add((nvrStorageSpaceViewModel, StorageCompatibility.OkButNotOptimal));
                                }
                                else
                                {
                                    compatibleStorageSpaces.Add((nvrStorageSpaceViewModel, StorageCompatibility.Optimal));
                                }
                            }
                        }
                    }
                    else
                    {
                        compatibleStorageSpaces.Add((nvr, StorageCompatibility.NotCompatible));
                    }
                }

                // Candidates are tried in descending StorageCompatibility value, with ties kept in
                // queue order because LINQ ordering is stable; the first space that passes
                // GetPairingStatus and accepts the item takes it, and an item no space takes stays
                // in the pool.
                foreach (IStorageSpaceViewModel storageSpace in compatibleStorageSpaces
                                                                .Where(s => s.compatible != StorageCompatibility.NotCompatible)
                                                                .OrderByDescending(s => s.compatible).Select(s => s.storageSpace)
                                                                .ToList())
                {
                    if (GetPairingStatus(item, storageSpace) != PairingStatus.Ok)
                    {
                        continue;
                    }

                    if (storageSpace.TryAddOrReplace(item))
                    {
                        UnassignedItems.Remove(item);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns Ok for any space that is not a recorder. For a recorder, a needed pairing that
        /// fails with one of the two Cannot statuses is returned first, while any other result from
        /// CanBePaired falls through; a recorder with disk CGI support then requires the item on
        /// its subnet, else DifferentSubnets.
        /// </summary>
        private static PairingStatus GetPairingStatus(ISlotItemViewModel item, IStorageSpaceViewModel storageSpace)
        {
            if (storageSpace is NvrStorageSpaceViewModel nvr)
            {
                if (item.RequiresPairing)
                {
                    PairingStatus status = item.CanBePaired(nvr.SupportsDiskCgi);
                    if (status == PairingStatus.CannotPairWithAcr || status == PairingStatus.CannotPairWithS3008)
                    {
                        return status;
                    }
                }

                if (nvr.SupportsDiskCgi)
                {
                    if (!NetworkUtilities.IsIpv4AddressesInSameSubnet(item.Ipv4Address, nvr.Ipv4Info.Address,
                                                                      nvr.Ipv4Info.SubnetMask))
                    {
                        return PairingStatus.DifferentSubnets;
                    }
                }
            }
            return PairingStatus.Ok;
        }    
        
        /// <summary>
        /// True only when the space is a recorder and the item's IPv4 address is in the recorder's
        /// subnet; disk CGI support and pairing play no part.
        /// </summary>
        private static bool StorageSpaceAssignmentIsOptimal(ISlotItemViewModel item, IStorageSpaceViewModel storageSpace)
        {
            if (storageSpace is not NvrStorageSpaceViewModel nvr)
            {
                return false;
            }
            if (NetworkUtilities.IsIpv4AddressesInSameSubnet(item.Ipv4Address, nvr.Ipv4Info.Address,
                                                              nvr.Ipv4Info.SubnetMask))
            {
                return true;
            }
            return false;
        }
    }
}
