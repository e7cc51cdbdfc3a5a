/*
 * Immutable carrier of a slot's serial number, name and slot type; the constructor stores the
 * values without checking them.
 */
using Common;

namespace CameraCompanion.SetupWizard.Storage.Private.StorageSelection.Space.Slot
{
    internal class SlotItemViewModelParameters
    {
        public SerialNumber SerialNumber { get; }

        public string Name { get; }

        public SlotType SlotType { get; }

        public SlotItemViewModelParameters(
            SerialNumber serialNumber,
            string name,
            SlotType slotType
            )
        {
            SerialNumber = serialNumber;
            Name = name;
            SlotType = slotType;
        }
    }
}
