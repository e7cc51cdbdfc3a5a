/*
 * Tracks one device's installation state for the results view. Reports arrive through
 * SetDeviceInstallationStatus tagged as trace, error or fatal error. Traces update the displayed
 * status, errors collect in Errors without failing the device, and fatal errors do both and mark
 * the device failed. Once a device is completed or failed, any later trace reports are logged and
 * dropped.
 */
using System;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Installation.Private;
using Common;

namespace CameraCompanion.SetupWizard.Finish.ViewModel.Status
{
    internal class DeviceInstallStatusViewModel : ViewModelBase
    {
        /// <summary>
        /// Holds at most one entry per status value; each entry's text comes from the error
        /// converter.
        /// </summary>
        public ObservableCollection<DeviceInstallStatusResult> Errors { get; } = new ObservableCollection<DeviceInstallStatusResult>();

        /// <summary>
        /// Name and serial number must be non-blank. A new device starts as Preparing and not
        /// failed, and it counts as connected until a connectivity check says otherwise.
        /// </summary>
        public DeviceInstallStatusViewModel(SerialNumber serialNumber, string name, ProductType productType)
        {
            Parameter.RequiresNotNullOrWhiteSpace(name);
            Parameter.RequiresNotNullOrWhiteSpace((string)serialNumber);

            SerialNumber = serialNumber;
            Name = name;
            ProductType = productType;

            Status = DeviceInstallationStatus.Preparing;
            StatusText = Converters.InstallationStatusToStringConverter.Convert(DeviceInstallationStatus.Preparing, null);
            Failed = false;
            Connected = true;
        }

        public SerialNumber SerialNumber { get => Get<SerialNumber>(); private set => Set(value); }

        public string Name { get => Get<string>(); private set => Set(value); }

        public ProductType ProductType { get => Get<ProductType>(); private set => Set(value); }

        public DeviceInstallationStatus Status { get => Get<DeviceInstallationStatus>(); private set => Set(value); }

        public string StatusText { get => Get<string>(); private set => Set(value); }

        public bool Completed { get => Get<bool>(); private set => Set(value); }

        public bool Failed { get => Get<bool>(); private set => Set(value); }

        public bool Connected { get => Get<bool>(); set => Set(value); }

        public bool HasError { get => Get<bool>(); private set => Set(value); }

        public bool SkipConnectionStatus { get => Get<bool>(); private set => Set(value); }

        public void SetDeviceInstallationStatus(DeviceInstallationStatus status, StatusType statusType, IImmutableList<string> additionalData, bool skipConnectionStatus = false)
        {
            // Set before the done check, so even a dropped trace report updates it.
            SkipConnectionStatus = skipConnectionStatus;

            // Error and fatal reports are still handled after completion; only trace reports are
            // dropped.
            if ((Completed || Failed) && statusType == StatusType.Trace)
            {
                Log.Error($"Tried setting trace status {status} on {SerialNumber} which was already marked as done.");
                return;
            }

            // Null data counts as empty. For example, ["a", "b"] logs " Data: a, b", while empty
            // or blank data adds nothing to the log line.
            var additionalString = string.Join(", ", additionalData ?? ImmutableArray<string>.Empty);
            additionalString = string.IsNullOrWhiteSpace(additionalString) ? string.Empty : " Data: " + additionalString;

            Log.Info($"Device {SerialNumber} reported install status: {status}.{additionalString}");
            switch (statusType)
            {
                case StatusType.FatalError:
                    // A status already in Errors is not added again, so repeated reports keep the
                    // data of the first entry.
                    if (Errors.All(e => e.Status != status))
                    {
                        Errors.Add(new DeviceInstallStatusResult(status, additionalData));
                    }
                    // A failed upgrade to the required firmware supersedes an earlier plain
                    // firmware-upgrade failure, leaving only the more specific entry.
                    if (status == DeviceInstallationStatus.FailedToUpgradeToRequiredFirmware)
                    {
                        var prevFailedUpgrade = Errors.FirstOrDefault(s => s.Status == DeviceInstallationStatus.FailedToUpgradeFirmware);
                        if (prevFailedUpgrade != null)
                        {
                            Errors.Remove(prevFailedUpgrade);
                        }
                    }
                    Status = status;
                    StatusText = Converters.InstallationStatusToStringConverter.Convert(status, additionalData);
                    Failed = true;
                    HasError = true;
                    break;
                // Non-fatal: the error is recorded and flagged, but Status, StatusText and Failed
                // are left untouched.
                case StatusType.Error:
                    if (Errors.All(e => e.Status != status))
                    {
                        Errors.Add(new DeviceInstallStatusResult(status, additionalData));
                    }
                    HasError = true;
                    break;
                case StatusType.Trace:
                    Status = status;
                    StatusText = Converters.InstallationStatusToStringConverter.Convert(status, additionalData);
                    break;
            }

            // Checked after the switch, so CompletedInstallation marks the device completed
            // whatever its status type.
            if (status == DeviceInstallationStatus.CompletedInstallation)
            {
                Completed = true;
            }
        }
    }
}
