/*
 * Holds everything read from a camera or door station during contact. When Create is called with
 * the final name and credentials, it passes all of it into a WizardCamera. The one thing it
 * decides itself is whether firmware deployment is disabled, based on the hardware id and the
 * relevant firmware version.
 */
using System;
using System.Collections.Immutable;
using System.Collections.Specialized;
using System.Linq;
using CameraCompanion.Cameras.TiltOrientations;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Cache;
using CameraCompanion.Devices.DeviceConnection;
using CameraCompanion.Devices.Firmware;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.SetupWizard;
using static Telvonex.Core.Contracts.Parameter;
using ActionRule = Telvonex.Vapix.ActionRules.ActionRule;
using Disk = Telvonex.Vapix.Disks.Disk;
using HardwareId = Telvonex.Firmware.FirmwareInfo.HardwareId;
using NetworkShare = Telvonex.Vapix.Shares.NetworkShare;

namespace CameraCompanion.Cameras.AddCameras.Private.WizardDeviceBuilders
{
    internal sealed class WizardCameraBuilder : IWizardDeviceBuilder
    {
        /// <summary>
        /// Threshold above which the device is flagged as having multiple video sources: a count of
        /// 1 gives false, and 2 or more gives true.
        /// </summary>
        private const int OneVideoSourceCount = 1;
        /// <summary>
        /// Lowest firmware on which the deployment agent is taken to run, one per product type.
        /// These are compared as System.Version, so "8.40" is major 8, minor 40.
        /// </summary>
        private static readonly Version MinimumCameraAgentVersion = new Version("8.40");
        private static readonly Version MinimumDoorStationAgentVersion = new Version("1.65.4");

        private readonly ConnectionInfo connectionInfo;
        private readonly Device device;
        private readonly string modelName;
        private readonly string firmwareVersion;
        private readonly HardwareId hardwareId;
        private readonly int videoSourceCount;
        private readonly ProductType productType;
        private readonly DeviceCapabilities deviceCapabilities;
        private readonly NameValueCollection parameters;
        private readonly IImmutableList<ActionRule> actionRules;
        private readonly IImmutableList<NetworkShare> networkShares;
        private readonly IImmutableList<Disk> disks;
        private readonly TiltOrientation tiltOrientation;
        private readonly IImmutableList<FirmwareDeployment> firmwareDeployments;
        private readonly bool containsOnlySupportedSdCards;

        public WizardCameraBuilder(ConnectionInfo connectionInfo,
            Device device,
            string modelName,
            string firmwareVersion,
            HardwareId hardwareId,
            int videoSourceCount,
            ProductType productType,
            DeviceCapabilities deviceCapabilities,
            NameValueCollection parameters,
            IImmutableList<ActionRule> actionRules,
            IImmutableList<NetworkShare> networkShares,
            IImmutableList<Disk> disks,
            TiltOrientation tiltOrientation,
            IImmutableList<FirmwareDeployment> firmwareDeployments,
            bool containsOnlySupportedSdCards)
        {
            // videoSourceCount must be at least 1, and modelName and firmwareVersion must contain
            // visible text; the other reference arguments apart from tiltOrientation must be
            // non-null.
            RequiresNotNull(connectionInfo);
            RequiresNotNull(device);
            RequiresNotNullOrWhiteSpace(modelName);
            RequiresNotNullOrWhiteSpace(firmwareVersion);
            RequiresNotNull(hardwareId);
            Requires(videoSourceCount > 0);
            RequiresNotNull(deviceCapabilities);
            RequiresNotNull(parameters);
            RequiresNotNull(actionRules);
            RequiresNotNull(networkShares);
            RequiresNotNull(disks);
            RequiresNotNull(firmwareDeployments);

            this.connectionInfo = connectionInfo;
            this.device = device;
            this.modelName = modelName;
            this.firmwareVersion = firmwareVersion;
            this.hardwareId = hardwareId;
            this.videoSourceCount = videoSourceCount;
            this.productType = productType;
            this.deviceCapabilities = deviceCapabilities;
            this.parameters = parameters;
            this.actionRules = actionRules;
            this.networkShares = networkShares;
            this.disks = disks;
            this.tiltOrientation = tiltOrientation;
            this.firmwareDeployments = firmwareDeployments;
            this.containsOnlySupportedSdCards = containsOnlySupportedSdCards;
        }

        public WizardDevice Create(string name, System.Net.NetworkCredential credential)
        {
            // Deployment is disabled for mini cameras whatever their firmware, and otherwise
            // whenever CanRunDeploymentAgent returns false.
            var disableDeployment = HardwareSupport.IsMiniCamera(hardwareId) || !CanRunDeploymentAgent();

            return new WizardCamera(name, device.SerialNumber, credential, connectionInfo, modelName,
                videoSourceCount > OneVideoSourceCount, videoSourceCount, firmwareVersion, hardwareId,
                deviceCapabilities, productType, parameters, actionRules, networkShares, disks, tiltOrientation,
                firmwareDeployments, disableDeployment, containsOnlySupportedSdCards);
        }

        private bool CanRunDeploymentAgent()
        {
            // The version checked is the last entry in firmwareDeployments when the list has one,
            // otherwise the current firmware. A string System.Version cannot parse lets the agent
            // run. Example: "8.5" parses as minor 5, which is below 8.40, so a camera on it gets
            // deployment disabled, while "8.40" or "9.0" pass.
            if (Version.TryParse(firmwareDeployments.LastOrDefault()?.Version ?? firmwareVersion, out var version))
            {
                // The door station with the listed hardware id never runs the agent, whatever its
                // version. Product types other than camera and door station always can.
                return productType switch
                {
                    ProductType.Camera => version >= MinimumCameraAgentVersion,
                    ProductType.DoorStation when hardwareId.Equals(HardwareSupport.HardwareIdDoorStationA8004) => false,
                    ProductType.DoorStation => version >= MinimumDoorStationAgentVersion,
                    _ => true
                };
            }

            return true;
        }
    }
}
