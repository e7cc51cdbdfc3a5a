/*
 * Slot states; Locked, first, is the default value.
 */
namespace CameraCompanion.SetupWizard.Storage.Private.StorageSelection.Space.Slot
{
    enum SlotType
    {
        Locked,
        Occupied,
        Free,
        Unavailable
    }
}
