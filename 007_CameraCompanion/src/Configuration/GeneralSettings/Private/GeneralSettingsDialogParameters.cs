/*
 * Carries the device serial number and an optional video source index into the general-settings
 * dialog, rejecting a serial whose string form is null, empty or whitespace.
 */
using Telvonex.Core.Contracts;
using Common;

namespace CameraCompanion.Configuration.GeneralSettings.Private
{
    internal class GeneralSettingsDialogParameters
    {
        public GeneralSettingsDialogParameters(SerialNumber serialNumber, uint? videoSourceIndex = default)
        {
            Parameter.RequiresNotNullOrWhiteSpace((string)serialNumber);

            SerialNumber = serialNumber;
            VideoSourceIndex = videoSourceIndex;
        }

        public SerialNumber SerialNumber { get; }

        public uint? VideoSourceIndex { get; }
    }
}
