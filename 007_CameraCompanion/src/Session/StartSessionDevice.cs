/*
 * Carries the full description of a device as it is reported when a session starts. Its identity
 * fields are validated, and a missing model or address gets a default. SessionDevice.Create reads
 * its id, serial number, agent id, product type, video sources, count and inventory setting to
 * build the smaller session value. All properties are read-only after construction.
 */
using CameraCompanion.Common.Constants;
using CameraCompanion.Devices;
using CameraCompanion.Devices.ProductInfo;
using System.Diagnostics.CodeAnalysis;
using NorraRia.Common;
using System.Collections.Immutable;
using CameraCompanion.NorraRia.Devices;
using Telvonex.Core.Contracts;
using static Telvonex.Core.Contracts.Parameter;
using Common;

namespace CameraCompanion.Session
{
    public class StartSessionDevice
    {
        public StartSessionDevice(DeviceId deviceId,
            SerialNumber serialNumber,
            string agentId,
            string name,
            string model,
            string address,
            string firmwareVersion,
            uint port,
            ProtocolScheme protocolScheme,
            ProductType productType,
            NetworkStatus initialAgentNetworkStatus,
            NetworkStatus initialDeviceNetworkStatus,
            IImmutableList<CameraCompanion.Devices.VideoSources.VideoSourceModel> videoSources,
            int videoSourceCount,
            MaintenanceOperationStatus maintenanceOperationStatus,
            bool videoSourceInventoryEnabledSetting)
        {
            ((string)deviceId).RequiresNotNullOrWhiteSpace();
            ((string)serialNumber).RequiresNotNullOrWhiteSpace();
            agentId.RequiresNotNullOrWhiteSpace();
            name.RequiresNotNullOrWhiteSpace();

            Id = deviceId;
            SerialNumber = serialNumber;
            AgentId = agentId;
            Name = name;
            // FirmwareVersion is stored unchecked and may be null or empty.
            FirmwareVersion = firmwareVersion;
            // A null model becomes an empty string, so readers need no null check.
            Model = model ?? string.Empty;
            // Only a null or empty address falls back to the loopback address; an address of only
            // whitespace is kept as given.
            Address = string.IsNullOrEmpty(address) ? "127.0.0.1" : address;
            Port = port;
            ProtocolScheme = protocolScheme;
            ProductType = productType;
            InitialAgentNetworkStatus = initialAgentNetworkStatus;
            InitialDeviceNetworkStatus = initialDeviceNetworkStatus;
            VideoSources = videoSources;
            // The count is not validated here, but the SessionDevice constructor rejects negative
            // counts, so a bad value fails only when SessionDevice.Create is called; VideoSources
            // is not null-checked either.
            VideoSourceCount = videoSourceCount;
            MaintenanceOperationStatus = maintenanceOperationStatus;
            VideoSourceInventoryEnabledSetting = videoSourceInventoryEnabledSetting;
        }

        public DeviceId Id { get; }

        public SerialNumber SerialNumber { get; }

        public string AgentId { get; }
        public string Name { get; }

        public string FirmwareVersion { get; }

        public string Address { get; }

        public uint Port { get; }

        public ProtocolScheme ProtocolScheme { get; }

        public string Model { get; }

        public IImmutableList<CameraCompanion.Devices.VideoSources.VideoSourceModel> VideoSources { get; }

        public int VideoSourceCount { get; }

        public NetworkStatus InitialDeviceNetworkStatus { get; }

        public NetworkStatus InitialAgentNetworkStatus { get; }

        public ProductType ProductType { get; }

        public MaintenanceOperationStatus MaintenanceOperationStatus { get; }

        public bool VideoSourceInventoryEnabledSetting { get; }
    }
}
