/*
 * Downloads deployment agent package files for a set of devices and keeps a per-device record of
 * where each file is saved. Devices are first resolved in parallel to package info, and each
 * successful resolution stores that device's local path in a shared cache. Devices that share a
 * file name are grouped so each file is downloaded once, and the result is then applied to every
 * device in the group. Files are written into the applications folder, checked against their
 * checksum, and deleted when the download or the check fails. CleanAgentFiles empties that folder
 * and drops matching cache entries, while TryGetAgentFilePath reads the cache.
 */
#nullable enable
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CameraCompanion.ApplicationUtilities;
using CameraCompanion.Devices.Applications.Acaps;
using CameraCompanion.SetupWizard.Onboarding.DeploymentAcap;
using CameraCompanion.SetupWizard.Onboarding.Private.DeploymentAgent;
using CameraCompanion.Wrappers.RequestPolicy;
using Common;
using Common.FileSystem;
using Common.Net;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core;

namespace CameraCompanion.SetupWizard.Onboarding.Private
{
    [SingleInstance]
    internal sealed class AgentAcapFileService : IAgentAcapFileService
    {
        private readonly IAgentAcapInfoBuilder agentAcapInfoBuilder;
        private readonly IFileSystemOperations fileSystemOperations;
        private readonly IFileHashValidator fileHashValidator;
        private readonly IHttpClientWrapper httpClientWrapper;
        private readonly IRequestPolicyService requestPolicyService;
        /// <summary>
        /// Maps a device serial number to the local path of its agent file. The per-device
        /// resolution tasks write to it concurrently, hence the concurrent dictionary. Several
        /// serial numbers can map to the same path when devices share a package.
        /// </summary>
        private readonly ConcurrentDictionary<SerialNumber, string> filePaths = new ConcurrentDictionary<SerialNumber, string>();

        public AgentAcapFileService
        (
            IAgentAcapInfoBuilder agentAcapInfoBuilder,
            IFileSystemOperations fileSystemOperations,
            IFileHashValidator fileHashValidator,
            IHttpClientWrapper httpClientWrapper,
            IRequestPolicyService requestPolicyService
        )
        {
            this.agentAcapInfoBuilder = agentAcapInfoBuilder;
            this.fileSystemOperations = fileSystemOperations;
            this.fileHashValidator = fileHashValidator;
            this.httpClientWrapper = httpClientWrapper;
            this.requestPolicyService = requestPolicyService;
        }

        /// <summary>
        /// Returns one entry per input device, saying whether its package is available locally.
        /// Resolution failures come first, followed by the grouped download results, so the order
        /// does not follow the input list. Exceptions other than those caught in the helpers
        /// propagate out of Task.WhenAll.
        /// </summary>
        public async Task<IImmutableList<(WizardDevice device, bool succeeded)>> DownloadRequiredAgentAcapsAsync(IImmutableList<WizardDevice> devices, CancellationToken ct)
        {
            Parameter.RequiresNotNull(devices);

            // All devices are resolved in parallel, and each tuple pairs the device with its info
            // or with null.
            var devicesAndAcapInfos = (await Task.WhenAll(devices.Select(d => TryCreateAgentAcapInfoForArchitectureAsync(d, ct)))
                .ConfigureAwait(false));

            var builder = ImmutableArray.CreateBuilder<(WizardDevice device, bool isSuccess)>();

            // If the acap info is null, we were unable to create a file path for the agent. Consider this a failure.
            builder.AddRange(devicesAndAcapInfos.Where(g => g.acapInfo == null).Select(g => (g.device, false)));

            // Grouping by file name means that, for example, three devices whose info yields the
            // same FileName form one group and cause one download.
            var devicesAndAcapInfosWithDownloadedAcaps = GroupDevicesByAcap(devicesAndAcapInfos.Where(g => g.acapInfo != null));

            var downloadResults = await Task.WhenAll(devicesAndAcapInfosWithDownloadedAcaps
                .Select(d => DownloadAgentAcapAsync(d.acapInfo, ct))).ConfigureAwait(false);

            // Each group's result is looked up by its acapInfo and then repeated for every device
            // in the group through SelectMany. A failed shared download therefore marks all of
            // those devices as failed.
            builder.AddRange(devicesAndAcapInfosWithDownloadedAcaps.Select(p => (p.devices, downloadResults.Single(d => d.acapInfo == p.acapInfo).isSuccess))
                .SelectMany(p => p.devices, (a, b) => (b, a.Item2)));

            return builder.ToImmutable();
        }

        /// <summary>
        /// Deletes every file in the applications folder, not only the files known to the cache.
        /// After a successful delete, only the first serial number mapped to that path is removed.
        /// Deleted files with no cache entry are logged at info level, and failed deletes leave the
        /// cache untouched.
        /// </summary>
        public void CleanAgentFiles()
        {
            foreach (var filePath in fileSystemOperations.EnumerateFiles(ApplicationUtilities.ApplicationPaths.Applications))
            {
                if (fileSystemOperations.DeleteFile(filePath))
                {
                    var key = filePaths.FirstOrDefault(x => x.Value == filePath).Key;
                    if (key == null || !filePaths.TryRemove(key, out _))
                    {
                        Log.Info($"Failed to remove {filePath} from cache.");
                    }
                }
                else
                {
                    Log.Warn($"Failed to delete file at {filePath}.");
                }
            }
        }

        /// <summary>
        /// The path is stored when package info is resolved, before downloading. A hit means a path
        /// was assigned, not that the file exists or passed its hash check.
        /// </summary>
        public bool TryGetAgentFilePath(SerialNumber serialNumber, out string path)
        {
            return filePaths.TryGetValue(serialNumber, out path);
        }

        /// <summary>
        /// Keys on FileName. The first info seen for a name is kept for the group, and later
        /// devices with the same name are appended to its list.
        /// </summary>
        private static IImmutableList<(AgentAcapInstallInfo acapInfo, IList<WizardDevice> devices)> GroupDevicesByAcap
        (
            IEnumerable<(WizardDevice device, AgentAcapInstallInfo acapInfo)> devicesAndAcapInfos
        )
        {
            var dict = new Dictionary<string, (AgentAcapInstallInfo acapInfo, IList<WizardDevice> devices)>();
            foreach (var (device, acapInfo) in devicesAndAcapInfos)
            {
                if (dict.ContainsKey(acapInfo.FileName))
                {
                    dict[acapInfo.FileName].devices.Add(device);
                }
                else
                {
                    dict[acapInfo.FileName] = (acapInfo, new List<WizardDevice>() { device });
                }
            }
            return dict.Values.ToImmutableArray();
        }

        /// <summary>
        /// Returns null info both when the builder yields no result and when it throws a
        /// VapixException, and each case sends error telemetry. Other exceptions propagate. On
        /// success, the cache entry for the serial number is added or overwritten.
        /// </summary>
        private async Task<(WizardDevice device, AgentAcapInstallInfo? acapInfo)> TryCreateAgentAcapInfoForArchitectureAsync(WizardDevice device, CancellationToken ct)
        {
            Log.Info($"Finding architecture version of Contoso Deployment agent for device {device}.");

            TelemetryHelper.SendInstallDeploymentAgentUsageTelemetry(device.SerialNumber, device.ProductType);

            try
            {
                if (await agentAcapInfoBuilder.BuildAsync(device, device.ProductType, ct) is AgentAcapInstallInfo agentAcapInfo)
                {
                    filePaths.AddOrUpdate(device.SerialNumber, GetAgentPath(agentAcapInfo));
                    return (device, agentAcapInfo);
                }
            }
            catch (Telvonex.Vapix.VapixException exception)
            {
                var error = $"Error when building agent acap info for {device}. {exception}";
                Log.Error(error);
                TelemetryHelper.SendInstallDeploymentAgentErrorTelemetry(device.SerialNumber, error);
                return (device, null);
            }

            TelemetryHelper.SendInstallDeploymentAgentErrorTelemetry(device.SerialNumber, $"Failed to find an agent acap for the architecture used on {device}.");
            return (device, null);
        }

        private async Task<(AgentAcapInstallInfo acapInfo, bool isSuccess)> DownloadAgentAcapAsync(AgentAcapInstallInfo acapInfo, CancellationToken ct)
        {
            Log.Info($"Downloading agent: {acapInfo.FileName}");
            var agentFilePath = GetAgentPath(acapInfo);
            try
            {
                // The using block closes the file before the hash check and before any delete in
                // the catch, so the validator reads the complete file.
                using (var fileStream = TryCreateAcapFile(agentFilePath))
                {
                    if (fileStream is null)
                    {
                        return (acapInfo, false);
                    }

                    // The GET is passed as a lambda to the request policy obtained for this URI,
                    // which executes it.
                    using (var response = await requestPolicyService.GetGenericHttpPolicy(acapInfo.Uri).ExecuteAsync(
                        () => httpClientWrapper.GetAsync(acapInfo.Uri, ct)))
                    {
                        using (var source = await response.Content.ReadAsStreamAsync())
                        {
                            // The copy uses an 81920-byte buffer. Cancelling the token stops the
                            // copy, and the resulting exception is not caught here.
                            await source.CopyToAsync(fileStream, 81920, ct);
                            Log.Debug($"Copied acap from {acapInfo.Uri} to {agentFilePath}.");
                        }
                    }
                }

                // A checksum mismatch deletes the written file, so the folder does not keep a
                // package that failed validation.
                if (fileHashValidator.ValidateHash(agentFilePath, acapInfo.Checksum))
                {
                    return (acapInfo, true);
                }

                var error = $"Failed to validate hash for agent acap file.";
                fileSystemOperations.DeleteFile(agentFilePath);
                Log.Error(error);
                TelemetryHelper.SendInstallDeploymentAgentErrorTelemetry(error);
                return (acapInfo, false);
            }
            catch (HttpRequestException exception)
            {
                // By the time this runs, leaving the using block has already closed the partial
                // file, so it can be deleted.
                var error = $"Failed to download agent from {acapInfo.Uri}. Exception: {exception}";
                fileSystemOperations.DeleteFile(agentFilePath);
                Log.Error(error);
                TelemetryHelper.SendInstallDeploymentAgentErrorTelemetry(error);
                return (acapInfo, false);
            }
        }

        /// <summary>
        /// Ensures the folder exists first, and a failure there lies outside the try and
        /// propagates. FileMode.Create truncates an existing file with the same name. Both catch
        /// branches log and report the same way and return null, which the caller treats as a
        /// failed download.
        /// </summary>
        private Stream? TryCreateAcapFile(string path)
        {
            fileSystemOperations.CreateDirectoryIfMissing(ApplicationPaths.Applications);
            try
            {
                return fileSystemOperations.OpenFile(path, FileMode.Create);
            }
            catch (NotSupportedException exception)
            {
                var error = $"Error when trying to create agent file at: {path}. Exception: {exception}";
                Log.Error(error);
                TelemetryHelper.SendInstallDeploymentAgentErrorTelemetry(error);
                return null;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                var error = $"Error when trying to create agent file at: {path}. Exception: {e}";
                Log.Error(error);
                TelemetryHelper.SendInstallDeploymentAgentErrorTelemetry(error);
                return null;
            }
        }

        /// <summary>
        /// Path.Combine returns FileName alone if it is rooted. Otherwise a name such as
        /// "agent.eap" becomes that file inside the applications folder.
        /// </summary>
        private static string GetAgentPath(AcapInstallInfo agentInfo) => Path.Combine(ApplicationPaths.Applications, agentInfo.FileName);
    }
}
