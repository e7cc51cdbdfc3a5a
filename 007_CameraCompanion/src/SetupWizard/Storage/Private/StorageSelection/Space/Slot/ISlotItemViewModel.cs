/*
 * Slot item in storage selection: read-only device identity and address, settable slot type and
 * display state, and calls to assign, unassign, disable or check pairing.
 */
using Telvonex.Firmware;
using FirmwareInfo = Telvonex.Firmware.FirmwareInfo;
using Common;

namespace CameraCompanion.SetupWizard.Storage.Private.StorageSelection.Space.Slot
{
    interface ISlotItemViewModel
    {
        SerialNumber SerialNumber { get; }
        FirmwareInfo.HardwareId HardwareId { get; }
        bool RequiresPairing { get; }
        string Ipv4Address { get; }
        SlotType SlotType { get; set; }
        bool IsHighlighted { get; set; }
        bool IsSupported { get; set; }
        string UnsupportedStorageMessage { get; set; }
        void Assign(WizardCamera cameraToAssign, uint videoSourceIndex, bool lockItem);
        void Unassign();
        void SetUnavailable();
        /// <summary>
        /// The pairing check depends on whether the recorder supports disk CGI.
        /// </summary>
        PairingStatus CanBePaired(bool recorderSupportsDiskCgi);

    }
}
