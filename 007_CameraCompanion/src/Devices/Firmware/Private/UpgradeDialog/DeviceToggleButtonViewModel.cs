/*
 * View model for one device's toggle button in the firmware upgrade dialog. It wraps a
 * FirmwareUpgradeDevice and reads the serial number and model name from it. State, tooltip, name
 * and connection text are bindable values kept through the base class's Get/Set. A subclass can
 * call LoadSnapshots to turn that device's cameras into snapshot view models through the injected
 * provider.
 */
namespace CameraCompanion.Devices.Firmware.Private.UpgradeDialog
{
    using Telvonex.Core.Contracts;
    using Telvonex.UI.Mvvm;
    using Cameras;
    using Cameras.CameraSnapshot;
    using global::Common;
    using global::Common.Extensions;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal class DeviceToggleButtonViewModel : SelectableItemViewModelBase, IDeviceToggleButtonViewModel
    {
        private readonly Func<CameraId, ICameraSnapshotViewModel> cameraSnapshotViewModelProvider;

        public DeviceToggleButtonViewModel(FirmwareUpgradeDevice deviceModelInfo, Func<CameraId, ICameraSnapshotViewModel> cameraSnapshotViewModelProvider)
        {
            this.cameraSnapshotViewModelProvider = cameraSnapshotViewModelProvider;
            // Only deviceModelInfo is checked here; the provider is stored as given and is first
            // used in LoadSnapshots.
            Parameter.RequiresNotNull(deviceModelInfo);
            DeviceModelInfo = deviceModelInfo;
        }

        public event EventHandler<DeviceStateChangedEventArgs>? DeviceStateChanged;

        public SerialNumber SerialNumber => DeviceModelInfo.SerialNumber;

        public string ModelName => DeviceModelInfo.ModelName;

        public FirmwareUpgradeDevice DeviceModelInfo { get; }

        public string? ConnectionInformationText { get => Get<string?>(); set => Set(value); }

        public DeviceState DeviceState
        {
            get => Get<DeviceState>();
            set
            {
                // The equality check means that assigning the same state again raises no event and
                // changes no stored value.
                if (DeviceState == value)
                {
                    return;
                }
                // The event is raised before Set, so a handler that reads DeviceState during the
                // event still gets the previous value.
                DeviceStateChanged?.Invoke(this, new DeviceStateChangedEventArgs(value));
                Set(value);
            }
        }

        public string? ToolTip { get => Get<string?>(); set => Set(value); }

        public string? Name { get => Get<string?>(); protected set => Set(value); }

        /// <summary>
        /// Stays null until a subclass calls LoadSnapshots, and IconDataTemplateSelector treats
        /// null the same as an empty list.
        /// </summary>
        public IReadOnlyList<ICameraSnapshotViewModel>? SnapshotViewModels { get; protected set; }

        /// <summary>
        /// Builds one snapshot view model per camera by passing the camera's Id to the provider,
        /// and replaces any earlier list.
        /// </summary>
        protected void LoadSnapshots(IEnumerable<Camera> cameras) => SnapshotViewModels = cameras.Select(c => cameraSnapshotViewModelProvider(c.Id)).ToReadOnlyList();
    }
}
