/*
 * Builds placeholder NorraRia device records from the local services configuration when standalone
 * agent devices are configured. Each configured entry is a "serial,productType" string. The serial
 * fills the id, serial number, agent id and both video providers, and the remaining fields get
 * fixed values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.NorraRia.Devices;
using CameraCompanion.Cameras.TiltOrientations;
using CameraCompanion.Devices.ProductInfo;
using Common;
using Common.Extensions;
using Common.Settings;

namespace CameraCompanion.NorraRia.Standalone.Private
{
    internal class StandaloneDeviceService : IStandaloneDeviceService
    {
        private readonly ILocalServicesConfigurationSetting localServicesConfigurationSetting;

        public StandaloneDeviceService(ILocalServicesConfigurationSetting localServicesConfigurationSetting)
        {
            this.localServicesConfigurationSetting = localServicesConfigurationSetting;
        }

        /// <summary>
        /// Standalone mode is on whenever the setting value and its StandaloneAgentDevices are both
        /// non-null, even if the list is empty.
        /// </summary>
        public bool RunsInStandaloneMode => localServicesConfigurationSetting.Value?.StandaloneAgentDevices != null;

        public IReadOnlyList<NorraRiaDeviceInfo> GetStandaloneDevices()
        {
            if (!RunsInStandaloneMode)
            {
                // Outside standalone mode, an empty list is returned rather than null.
                return new List<NorraRiaDeviceInfo>();
            }

            // The video source count is 1 for Camera and DoorStation and 0 for every other product
            // type; for example, "ABC123,camera" gives a Camera with one video source.
            var standaloneDevices = localServicesConfigurationSetting.Value.StandaloneAgentDevices.List
            .Select(ParseStandaloneDevice)
            .Select(devices => new NorraRiaDeviceInfo(devices.Item1, (SerialNumber)devices.Item1, devices.Item1, "StandaloneDevice", "StandaloneAddress", "StandaloneModel", "9.20", "noFolderId", devices.Item1, devices.Item1, devices.Item2 is ProductType.Camera or ProductType.DoorStation ? 1 : 0, "noCertificateThumbprint", TiltOrientation.NotApplicable, global::NorraRia.Common.NetworkStatus.Unknown, devices.Item2, MaintenanceOperationStatus.None))
            .ToReadOnlyList();

            return standaloneDevices;
        }

        private static (string, ProductType) ParseStandaloneDevice(string device)
        {
            var parsedDevice = device.Split(',');
            // An entry must contain exactly one comma, so "ABC123" or "ABC123,Camera,x" fails this
            // assertion.
            Asserter.Requires(parsedDevice.Length == 2, "Serial number and product type needs to be added and separated with ','");
            var serial = (SerialNumber)parsedDevice.First();
            // The type name is matched ignoring case; a name that matches no ProductType value
            // makes Enum.Parse throw.
            var productType = (ProductType)Enum.Parse(typeof(ProductType), parsedDevice.Last(), true);
            return ((string)serial, productType);
        }
    }
}
