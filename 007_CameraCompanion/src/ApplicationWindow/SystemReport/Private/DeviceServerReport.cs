/*
 * Writes one text file per device into an output directory: the device's server report when it can
 * be fetched, or else the exception text under a file name prefixed with the failure cause. After
 * the report is written, it also logs the names of installed applications. Known timeout, contact,
 * credential and device errors turn into error files and do not propagate. If the output directory
 * cannot be created, nothing is written at all.
 */
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using Telvonex.Vapix.Applications;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Name;
using CameraCompanion.Wrappers.Vapix.Application;
using CameraCompanion.Wrappers.Vapix.Maintenance;
using Common.Extensions;
using Common.FileSystem;
using ProductInfo = CameraCompanion.Devices.ProductInfo;

namespace CameraCompanion.ApplicationWindow.SystemReport.Private
{
    internal class DeviceServerReport : IDeviceServerReport
    {
        private readonly IServerReportClientWrapper serverReportClientWrapper;
        private readonly IFileSystemOperations fileSystemOperations;
        private readonly IApplicationClientWrapper applicationClientWrapper;
        private readonly INameService nameService;

        public DeviceServerReport(
            IServerReportClientWrapper serverReportClientWrapper,
            IFileSystemOperations fileSystemOperations,
            IApplicationClientWrapper applicationClientWrapper,
            INameService nameService)
        {
            this.serverReportClientWrapper = serverReportClientWrapper;
            this.fileSystemOperations = fileSystemOperations;
            this.applicationClientWrapper = applicationClientWrapper;
            this.nameService = nameService;
        }

        public async Task CreateReportAsync(CompanionDevice device, string outputBaseDirectory, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNullOrWhiteSpace(outputBaseDirectory);

            // A false result ends the call quietly, with no file and no exception.
            if (!fileSystemOperations.CreateDirectoryIfMissing(outputBaseDirectory))
            {
                return;
            }

            try
            {
                Log.Info($"Device report started for {device}.");
                // If listing applications fails after the report file has been written, that
                // exception is caught below too, and an error file is written next to the report.
                await TryCreateReportAsync(device, outputBaseDirectory, ct);
                Log.Info($"Device report created for {device}.");
            }
            catch (HttpTimeoutException ex)
            {
                CreateErrorFile(outputBaseDirectory, device, "Timeout", ex);
            }
            catch (NoContactException ex)
            {
                CreateErrorFile(outputBaseDirectory, device, "NoContact", ex);
            }
            catch (VapixException ex) when (ex.IsGatewayTimeout() || ex.IsWebExceptionWithHttpStatusNotFound())
            {
                // This filter sits before the unfiltered VapixException clause, so gateway
                // timeouts and not-found responses are filed as NoContact and only the remaining
                // VapixExceptions become DeviceError. Exceptions of any other type, such as
                // cancellation, propagate.
                CreateErrorFile(outputBaseDirectory, device, "NoContact", ex);
            }
            catch (InvalidCredentialsException ex)
            {
                CreateErrorFile(outputBaseDirectory, device, "InvalidCredentials", ex);
            }
            catch (VapixException ex)
            {
                CreateErrorFile(outputBaseDirectory, device, "DeviceError", ex);
            }
        }

        private async Task TryCreateReportAsync(CompanionDevice device, string outputBaseDirectory,
            CancellationToken ct)
        {
            // The report text is fetched and saved before the application query, so a slow or
            // failing query never loses the report.
            var report = await serverReportClientWrapper.GenerateServerReportAsync(device, ct);
            CreateFile(device, outputBaseDirectory, report);

            await LogInstalledDeviceApplicationsAsync(device, ct);
        }

        private async Task LogInstalledDeviceApplicationsAsync(Device device, CancellationToken ct)
        {
            var listedApps = await applicationClientWrapper.ListInstalledApplicationsV2Async(device, ct);

            Log.Info("Device applications (ACAP) installed on device {0} are: {1}", device, ApplicationsToString(listedApps));
        }

        private static string ApplicationsToString(System.Collections.Generic.IEnumerable<CameraApplicationV2> listedApps)
        {
            // Names joined with ", "; an empty list gives an empty string.
            return string.Join(", ", listedApps.Select(application => application.Name));
        }

        /// <summary>
        /// Every caught type is passed in as VapixException, so each of them derives from it.
        /// </summary>
        private void CreateErrorFile(string outputBaseDir, CompanionDevice device, string errorCause, VapixException e)
        {
            Log.Warn($"Failed to get server report for {device}. {errorCause}");

            // For example, cause "Timeout" turns "Camera_M10_Lobby_S123.txt" into
            // "Timeout_Camera_M10_Lobby_S123.txt".
            var prefix = errorCause + "_";
            CreateFile(device, outputBaseDir, e.ToString(), prefix);
        }

        private void CreateFile(CompanionDevice device, string outputBaseDir, string report, string prefix = null)
        {
            // The name service may return the serial number itself, in which case the serial
            // appears twice in the file name.
            var name = this.nameService.GetNameOrSerialNumber(device.SerialNumber);
            // Pattern is type_model_name_serial.txt; for example, a camera of model M10 named
            // Lobby with serial S123 gives "Camera_M10_Lobby_S123.txt".
            var filename = GetProductType(device) + "_"  + device.Model + "_" + name + "_" + device.SerialNumber + ".txt";
            if (prefix != null)
            {
                filename = prefix + filename;
            }

            // Cleaned after the prefix is added, so invalid characters from the model, name or
            // serial never reach the path.
            filename = this.fileSystemOperations.RemoveInvalidCharacters(filename);
            fileSystemOperations.CreateTextFile(Path.Combine(outputBaseDir, filename), report);
        }

        /// <summary>
        /// DoorStation shares the "Camera" label; Unknown and any unlisted value both give
        /// "Unknown".
        /// </summary>
        private static string GetProductType(CompanionDevice device)
        {
            switch (device.ProductType)
            {
                case ProductInfo.ProductType.PritaRo:
                    return "Storage";
                case ProductInfo.ProductType.Camera:
                    return "Camera";
                case ProductInfo.ProductType.DoorStation:
                    return "Camera";
                case ProductInfo.ProductType.Speaker:
                    return "Speaker";
                case ProductInfo.ProductType.StrobeSiren:
                    return "StrobeSiren";
                case ProductInfo.ProductType.IoModule:
                    return "IO-Module";
                case ProductInfo.ProductType.PeopleCounter:
                    return "PeopleCounter";
                case ProductInfo.ProductType.Unknown:
                    return "Unknown";
                default:
                    return "Unknown";
            }
        }
    }
}
