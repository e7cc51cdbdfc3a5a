/*
 * Describes one NVR choice for network storage by serial number, display name and validity, with
 * an optional message. The constructor is private, so instances come only from CreateValid, which
 * leaves the message null, or CreateInvalid, which requires one.
 */
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Common;

namespace CameraCompanion.Devices.Storage.Private.Configuration.Recorder.NetworkStorage
{
    internal class StorageViewModel : ViewModelBase
    {
        /// <summary>
        /// Both the serial number and the name must be non-blank, for valid and invalid entries
        /// alike.
        /// </summary>
        private StorageViewModel(SerialNumber serialNumber, string name, bool isValidOption, string? message = null)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);
            Parameter.RequiresNotNullOrWhiteSpace(name);

            SerialNumber = serialNumber;
            Name = name;
            IsValidOption = isValidOption;
            Message = message;
        }

        public SerialNumber SerialNumber
        {
            get => Get<SerialNumber>();
            private set => Set(value);
        }

        public string Name
        {
            get => Get<string>();
            private set => Set(value);
        }

        public bool IsValidOption
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public string? Message
        {
            get => Get<string?>();
            private set => Set(value);
        }

        /// <summary>
        /// Controls that render items through ToString show the display name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        public static StorageViewModel CreateValid(SerialNumber serialNumber, string name)
        {
            return new StorageViewModel(serialNumber, name, true);
        }

        public static StorageViewModel CreateInvalid(
            SerialNumber serialNumber,
            string name,
            string message)
        {
            return new StorageViewModel(serialNumber, name, false, message);
        }
    }
}
