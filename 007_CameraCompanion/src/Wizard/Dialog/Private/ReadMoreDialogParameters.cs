/*
 * Immutable bundle of firmware and model details for the read-more wizard dialog, tagged with the
 * ReadMore context; every value is fixed in the constructor.
 */
using System;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Wizard.Dialog.Private
{
    internal class ReadMoreDialogParameters : IDialogParameters
    {
        public ReadMoreDialogParameters(string firmwareVersion, string highestFirmwareVersion, bool hardwareIsBlocked, string modelName, Version minimumFirmwareRequired, Version minimumPairedFirmwareRequired)
        {
            DialogContext = DialogContext.ReadMore;
            FirmwareVersion = firmwareVersion;
            HighestFirmwareVersion = highestFirmwareVersion;
            IsHardwareBlocked = hardwareIsBlocked;
            ModelName = modelName;
            // DialogDisplayer passes the with-agent-support minimum here and the
            // without-agent-support minimum as minimumPairedFirmwareRequired.
            MinimumFirmwareRequired = minimumFirmwareRequired;
            MinimumPairedFirmwareRequired = minimumPairedFirmwareRequired;
        }

        public DialogContext DialogContext { get; }

        /// <summary>
        /// The current and highest firmware versions stay as strings, while the two minimums are
        /// System.Version values.
        /// </summary>
        public string FirmwareVersion { get; }
        public string HighestFirmwareVersion { get; }

        public Version MinimumFirmwareRequired { get; }
        public Version MinimumPairedFirmwareRequired { get; }

        public bool IsHardwareBlocked { get; }
        public string ModelName { get; }
    }
}
