namespace Tests.Cameras
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Autofac;
    using CameraCompanion.Cameras.AddCameras.Items;
    using CameraCompanion.Common.Constants;
    using CameraCompanion.Devices.DeviceConnection;
    using CameraCompanion.Devices.ProductInfo;
    using global::Common;
    using Telvonex.Vapix;
    using Telvonex.Vapix.Nvr.Disk;
    using Telvonex.Vapix.Nvr.Poe;
    using Tests.Devices;
    using Xunit;

    public class RecorderTests
    {
        [Fact]
        public async Task ARecorderIsContactedAndInstalledWithACamera()
        {
            var port = DeviceHost.Serve();
            var recorder = DevicesContainer.SetUp("127.0.0.1:" + port, "s3cret");
            recorder.Parameters["Properties.System.SerialNumber"] = "ACCC00000080";
            recorder.Parameters["Properties.System.HardwareID"] = "9A1";
            recorder.Parameters["Properties.Firmware.Version"] = "11.0.0";
            recorder.Parameters["Brand.Brand"] = "Telvonex";
            recorder.Parameters["Brand.ProdShortName"] = "S3008";
            recorder.Parameters["Brand.ProdFullName"] = "Telvonex S3008 Recorder";
            recorder.Parameters["Brand.ProdNbr"] = "S3008";
            recorder.Parameters["Brand.ProdType"] = "Network Video Recorder";
            for (uint i = 1; i <= 8; i++)
            {
                recorder.Items<PortStatus>("PoePorts").Add(new PortStatus(i, true, "Port " + i, 15.4, null));
            }

            recorder.Save("DiskInformation", new DiskInformation(2000000, 0));
            var c = ProgramContainer.Build().WithoutCloud();
            c.Resolve<IIpAddressCache>().AddOrUpdate(new DeviceAddressInfo("ACCC00000080", (uint)port, ProtocolScheme.Http, "127.0.0.1"));

            var item = c.Resolve<Func<ItemParameters, IItemViewModel>>()(new ItemParameters(new ConnectionInfo((uint)port, ProtocolScheme.Http, "127.0.0.1"), (SerialNumber)"ACCC00000080", ProductType.PritaRo, "Recorder"));
            await item.ContactDeviceAsync(CancellationToken.None, "s3cret");

            Assert.Equal(DeviceItemStatus.Ok, item.Status);
        }
    }
}
