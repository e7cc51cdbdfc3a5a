/*
 * Gathers configuration data from cameras, NVRs and a few other device types concurrently, and
 * turns that data into a configuration sheet file. GetConfigurationDataAsync starts one sequence
 * per device across all three groups, waits for all of them, and drops null results.
 * CreateConfigurationSheetAsync converts the collected data into sheet data with the builder and
 * passes it to the composer, which writes the PDF. Callers fetch first and then create, passing
 * the fetched data back in.
 */
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Nvr;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Sites.ConfigurationSheet.Private.CameraSheet;
using CameraCompanion.Sites.ConfigurationSheet.Private.NvrSheet;
using CameraCompanion.Sites.ConfigurationSheet.Private.OtherDevicesSheet;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Sites.ConfigurationSheet.Private
{
    internal class ConfigurationSheetService : IConfigurationSheetService
    {
        private readonly ICameraService cameraService;
        private readonly ICameraConfigurationSheetSequence cameraConfigurationSheetSequence;
        private readonly INvrConfigurationSheetSequence nvrConfigurationSheetSequence;
        private readonly IOtherDeviceConfigurationSheetSequence otherDeviceConfigurationSheetSequence;
        private readonly IConfigurationSheetBuilder configurationSheetBuilder;
        private readonly ISheetComposerService sheetComposerService;
        private readonly INvrService nvrService;
        private readonly IDeviceService deviceService;
        private readonly IDeviceFactory deviceFactory;

        public ConfigurationSheetService(ICameraService cameraService, ICameraConfigurationSheetSequence cameraConfigurationSheetSequence, INvrConfigurationSheetSequence nvrConfigurationSheetSequence, IOtherDeviceConfigurationSheetSequence otherDeviceConfigurationSheetSequence, ISheetComposerService sheetComposerService, INvrService nvrService, IDeviceService deviceService, IDeviceFactory deviceFactory, IConfigurationSheetBuilder configurationSheetBuilder)
        {
            this.cameraService = cameraService;
            this.cameraConfigurationSheetSequence = cameraConfigurationSheetSequence;
            this.nvrConfigurationSheetSequence = nvrConfigurationSheetSequence;
            this.otherDeviceConfigurationSheetSequence = otherDeviceConfigurationSheetSequence;
            this.sheetComposerService = sheetComposerService;
            this.nvrService = nvrService;
            this.deviceService = deviceService;
            this.deviceFactory = deviceFactory;
            this.configurationSheetBuilder = configurationSheetBuilder;
        }

        public async Task<SiteConfigurationData> GetConfigurationDataAsync(CancellationToken ct)
        {
            // Task.WhenAll enumerates the Select right away, so every camera fetch starts now; the
            // same happens for NVRs and other devices, all running in parallel with one shared
            // token.
            var cameraConfigurationsTask = Task.WhenAll(cameraService.Cameras.Select(camera => cameraConfigurationSheetSequence.GetConfigurationDataAsync(camera, ct)));
            var nvrConfigurationsTask = Task.WhenAll(nvrService.Devices.Select(nvr => nvrConfigurationSheetSequence.GetConfigurationDataAsync(nvr, ct)));
            var otherDevicesConfigurationsTask = Task.WhenAll(GetOtherDevices().Select(device => otherDeviceConfigurationSheetSequence.GetConfigurationDataAsync(device, ct)));

            // If any fetch fails or is cancelled, the exception surfaces here and nothing is
            // returned.
            await Task.WhenAll(cameraConfigurationsTask, nvrConfigurationsTask, otherDevicesConfigurationsTask);

            // The tasks are already complete, so these awaits only unwrap the result arrays, which
            // follow device order.
            var cameraConfigurationData = await cameraConfigurationsTask;
            var nvrConfigurationData = await nvrConfigurationsTask;
            var otherDevicesConfigurationData = await otherDevicesConfigurationsTask;

            // A device whose sequence returned null is left out of the sheet entirely, so it is
            // also not counted as a camera with an error.
            return new SiteConfigurationData(
                cameraConfigurationData.Where(data => data != null),
                nvrConfigurationData.Where(data => data != null),
                otherDevicesConfigurationData.Where(data => data != null));
        }

        public async Task CreateConfigurationSheetAsync(string filePath, SiteConfigurationData siteConfigurationData)
        {
            Parameter.RequiresNotNullOrWhiteSpace(filePath);
            Parameter.RequiresNotNull(siteConfigurationData);

            // The builder's output is what the composer validates, so it must put the title row
            // first and give one snapshot to each camera.
            var siteSheetData = configurationSheetBuilder.BuildSiteSheetData(siteConfigurationData);

            await sheetComposerService.CreateConfigurationSheetAsync(filePath, siteSheetData);
        }

        private IEnumerable<Device> GetOtherDevices()
        {
            // Speakers, strobe sirens, I/O modules and people counters each get a new device
            // object made by the factory from the serial number; the query runs when Task.WhenAll
            // enumerates it.
            return deviceService
                    .GetDevices(ProductType.Speaker, ProductType.StrobeSiren, ProductType.IoModule, ProductType.PeopleCounter)
                    .Select(cd => deviceFactory.Create(cd.SerialNumber));
        }
    }
}
