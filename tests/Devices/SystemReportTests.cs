/*
 * Checks how the device server report names and fills its files. A device container is built from
 * the system report, maintenance and application parts, plus the real file-system operations and a
 * name double that calls every device Basement. CreateReportAsync then writes into a fresh
 * temporary folder. One test expects the device's parameters in a file named
 * Storage_S3008_Basement_ followed by the serial. The other changes the host's admin user so the
 * credentials are refused, and expects the same name with an InvalidCredentials_ prefix.
 */
namespace Tests.Devices
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;
    using Autofac;
    using CameraCompanion.ApplicationWindow.SystemReport.Private;
    using CameraCompanion.Cameras;
    using CameraCompanion.Devices;
    using CameraCompanion.Devices.Name;
    using CameraCompanion.Devices.ProductInfo;
    using global::Common;
    using global::Common.FileSystem;
    using Telvonex.Vapix.Users;
    using Xunit;

    /// <summary>
    /// The system report's device part as the program registers it, over the Vapix maintenance
    /// and application clients and the device host; device names are a double.
    /// </summary>
    public class SystemReportTests
    {
        /// <summary>
        /// The Guid in N format is 32 hex digits with no dashes, which gives each test instance its
        /// own folder name.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "system-report-" + Guid.NewGuid().ToString("N"));

        [Fact]
        public async Task ARecordersServerReportIsFiledUnderItsTypeModelNameAndSerial()
        {
            var device = DevicesContainer.NewDevice(out var host);
            host.Parameters["Brand.ProdShortName"] = "S3008";

            // The S3008 in the file name comes from the CompanionDevice that Recorder builds, and
            // the host parameter set above must appear in the content.
            await Report().CreateReportAsync(Recorder(device), this.folder, CancellationToken.None);

            // Splitting on newlines compares whole lines, so the parameter has to appear as a line
            // of its own.
            Assert.Contains("Brand.ProdShortName=S3008", File.ReadAllText(Path.Combine(this.folder, $"Storage_S3008_Basement_{device.SerialNumber}.txt")).Split('\n'));
        }

        [Fact]
        public async Task ADeviceThatRefusesTheCredentialsGetsAnErrorFile()
        {
            var device = DevicesContainer.NewDevice(out var host);
            // The host's first user is replaced by a different admin entry, so the report's
            // credentials are refused. The report must still finish and write an error file.
            host.Get<List<User>>()[0] = new User("admin", UserGroup.Admin, true, "other");

            await Report().CreateReportAsync(Recorder(device), this.folder, CancellationToken.None);

            Assert.True(File.Exists(Path.Combine(this.folder, $"InvalidCredentials_Storage_S3008_Basement_{device.SerialNumber}.txt")));
        }

        /// <summary>
        /// Wraps the host's device as a companion device with a cloud id built from its serial,
        /// model S3008 and ProductType.PritaRo. These give the type and model parts of the expected
        /// file names.
        /// </summary>
        private static CompanionDevice Recorder(Device device) => new CompanionDevice(new DeviceId("d-" + device.SerialNumber), device.SerialNumber, "agent", "S3008", ProductType.PritaRo);

        private static IDeviceServerReport Report()
        {
            return DevicesContainer.Build(
                b =>
                {
                    // Registers the real implementations from the Common.FileSystem.Private
                    // namespace, so the report writes actual files.
                    b.RegisterAssemblyTypes(typeof(IFileSystemOperations).Assembly).Where(t => t.Namespace == "Common.FileSystem.Private").AsImplementedInterfaces();
                    b.RegisterType<Names>().As<INameService>();
                },
                "CameraCompanion.ApplicationWindow.SystemReport.Private",
                "CameraCompanion.Wrappers.Vapix.Maintenance.Private",
                "CameraCompanion.Wrappers.Vapix.Application.Private").Resolve<IDeviceServerReport>();
        }

        /// <summary>
        /// Test double of the program's name service: every device is called Basement.
        /// </summary>
        private sealed class Names : INameService
        {
            /// <summary>
            /// Only GetNameOrSerialNumber is implemented. Every other member throws, so any other
            /// use of the name service by the report fails the test.
            /// </summary>
            public IObservable<DeviceNameNotification> DeviceNameObservable => throw new NotSupportedException();

            public IObservable<CameraNameNotification> CameraNameObservable => throw new NotSupportedException();

            public string GetNameOrSerialNumber(SerialNumber serial) => "Basement";

            public bool TryGetName(SerialNumber serialNumber, out string name) => throw new NotSupportedException();

            public IEnumerable<string> GetCameraNames(SerialNumber serial) => throw new NotSupportedException();

            public bool TryGetName(CameraId cameraId, out string name) => throw new NotSupportedException();

            public string GetNameOrEmpty(CameraId cameraId) => throw new NotSupportedException();

            public IEnumerable<string> GetNamesForDevices(IEnumerable<SerialNumber> serialNumbers) => throw new NotSupportedException();
        }
    }
}
