/*
 * Lists, uploads, starts and removes camera applications on a device through the application
 * client wrapper. Library result enums become a bool or an AcapStatus. A VapixException, and an
 * IOException during upload, is logged and returned as a failure value instead of being thrown.
 * Upload passes the wrapper a factory that opens the package file rather than an open stream. A
 * successful remove is followed by a fixed delay before the call returns. The three collaborators
 * are set once in the constructor, and no other mutable state is kept between calls.
 */
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using Telvonex.Vapix.Applications;
using CameraCompanion.Wrappers.Vapix.Application;
using Common.FileSystem;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Common.Delay;

namespace CameraCompanion.Devices.Applications.Acaps.Private
{
    internal class AcapService : IAcapService
    {
        private readonly IApplicationClientWrapper applicationClientWrapper;
        private readonly IDelayService delayService;
        private readonly IFileSystemOperations fileSystemOperations;

        /// <summary>
        /// Used only after a remove maps to Success. It goes through delayService with the caller's
        /// token, so the wait can be cancelled like the calls around it.
        /// </summary>
        private readonly TimeSpan removeAcapWaitTime = TimeSpan.FromSeconds(10);
        
        public AcapService(IApplicationClientWrapper applicationClientWrapper, IDelayService delayService, IFileSystemOperations fileSystemOperations)
        {
            this.applicationClientWrapper = applicationClientWrapper;
            this.delayService = delayService;
            this.fileSystemOperations = fileSystemOperations;
        }

        /// <summary>
        /// Returns the wrapper's list unchanged, whatever each application's status;
        /// GetRunningApplicationsAsync applies the filter.
        /// </summary>
        public async Task<IEnumerable<CameraApplicationV2>> GetInstalledApplicationsAsync(Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            return await applicationClientWrapper.ListInstalledApplicationsV2Async(device, ct);
        }

        public async Task<IImmutableList<CameraApplicationV2>> GetRunningApplicationsAsync(Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            var applications = await applicationClientWrapper.ListInstalledApplicationsV2Async(device, ct);
            // Keeps only Running entries and copies them into an immutable array. If the camera
            // reports no running applications, the result is an empty array rather than null.
            return applications.Where(a => a.Status == ApplicationStatus.Running).ToImmutableArray();
        }

        public async Task<bool> UploadAcapFromFileAsync(Device device, string filePath, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNullOrWhiteSpace(filePath);
            // The bare file name is used only in log messages; the full path is what gets opened.
            var fileName = Path.GetFileName(filePath);
            try
            {
                // The wrapper calls this factory when it needs the stream, so the file is not
                // opened in this method. FileShare.Read lets other readers open the package at the
                // same time.
                Stream CreateStream() => fileSystemOperations.OpenFile(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                Log.Info($"Uploading acap {fileName} to device {device}.");
                var uploadResult = await applicationClientWrapper.UploadApplicationAsync(device, CreateStream, ct);
                // Only ApplicationUploadResult.Success yields true; every other result is logged
                // with its value and yields false.
                return IsUploadResultSuccessful(uploadResult, device, fileName);
            }
            catch (VapixException e)
            {
                Log.Warn($"Failed to upload acap {fileName} to {device}. Error {e}.");
            }
            catch (IOException e)
            {
                // uploading an ACAP to the VAPIX/applications/upload looks like an internal service that streams the application asynchronously,
                // so when the Stream instance is disposed by our ApplicationClientWrapper as the Vapix upload http task completes we see an IOException
                // since the task reading the stream is still not complete.
                Log.Warn($"Failed to upload acap {fileName} to {device}. Error {e}.");
            }

            // Reached only after one of the two caught exception types; any other exception
            // propagates to the caller.
            return false;
        }

        public async Task<AcapStatus> StartAcapAsync(Device device, string applicationName, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNullOrWhiteSpace(applicationName);
            try
            {
                Log.Info($"Starting acap {applicationName} on device {device}.");
                var result = await applicationClientWrapper.StartApplicationAsync(device, applicationName, ct);
                // A VapixException becomes AcapStatus.Error below, while other exception types
                // propagate. A non-exceptional failure comes back as the mapped status, for
                // example ApplicationAlreadyRunning.
                return WrapApplicationControlStatusResult(result);
            }
            catch (VapixException e)
            {
                Log.Warn($"Failed to start acap {applicationName} on device {device}. Error {e}.");
                return AcapStatus.Error;
            }
        }

        public async Task<AcapStatus> UninstallAcapAsync(Device device, string applicationName, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNullOrWhiteSpace(applicationName);
            // Both branches assign this status so the wait and the result logging below are
            // written once.
            AcapStatus removeStatus;
            try
            {
                Log.Info($"Removing acap {applicationName} from device {device}.");
                var removeResult = await applicationClientWrapper.RemoveApplicationAsync(device, applicationName, ct);
                removeStatus = WrapApplicationControlStatusResult(removeResult);
            }
            catch (VapixException e)
            {
                Log.Warn($"Failed to remove {applicationName} from device {device}. Error {e}.");
                removeStatus = AcapStatus.Error;
            }
            
            // Error from a caught exception, ApplicationNotFound and every other non-Success
            // status skip the delay and return straight after the warning.
            if (removeStatus == AcapStatus.Success)
            {
                // the response for a remove application VAPIX call is incorrect and returns with Success (0)
                // before removing the application, so we simply wait for a couple of seconds to ensure we unlock the ACAP file
                // for deletion after a (not always successful) manual delete of the application directory on the device.
                await delayService.WaitAsync(removeAcapWaitTime, ct);
                Log.Info($"Acap {applicationName} successfully removed from device {device}.");
            }
            else
            {
                Log.Warn($"Acap {applicationName} was not removed from device {device}. Status: {removeStatus}");
            }

            return removeStatus;
        }

        private static bool IsUploadResultSuccessful(ApplicationUploadResult result, Device device, string applicationName)
        {
            switch (result)
            {
                case ApplicationUploadResult.Success:
                    return true;
                default:
                    Log.Warn($"Failed to upload acap {applicationName} on device {device}. Status {result}.");
                    return false;
            }
        }

        /// <summary>
        /// Maps each known control result to the AcapStatus of the same meaning. Any value without
        /// a case becomes Unknown instead of throwing, so callers always receive a defined status.
        /// </summary>
        private static AcapStatus WrapApplicationControlStatusResult(ApplicationControlResult result)
        {
            switch (result)
            {
                case ApplicationControlResult.Success:
                    return AcapStatus.Success;
                case ApplicationControlResult.ApplicationNotFound:
                    return AcapStatus.ApplicationNotFound;
                case ApplicationControlResult.ApplicationAlreadyRunning:
                    return AcapStatus.ApplicationAlreadyRunning;
                case ApplicationControlResult.ApplicationNotRunning:
                    return AcapStatus.ApplicationNotRunning;
                case ApplicationControlResult.CouldNotStartApplication:
                    return AcapStatus.CouldNotStartApplication;
                case ApplicationControlResult.Error:
                    return AcapStatus.Error;
                default:
                    return AcapStatus.Unknown;
            }
        }
    }
}
