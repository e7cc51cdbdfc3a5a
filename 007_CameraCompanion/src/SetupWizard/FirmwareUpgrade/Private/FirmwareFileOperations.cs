/*
 * Manages firmware image files kept in the ApplicationPaths.Firmware directory, named
 * "<id>_<version with dots as dashes>_<sanitized model>.bin". GetFirmwarePath builds such a name,
 * and the create and open methods hand out streams through the injected file-system abstraction.
 * Lookups by id scan the directory for a name beginning "<id>_". RemoveInvalidAndOldFilesAsync
 * runs a cleanup on a worker thread that, for the given model only, deletes ".part" leftovers and
 * images that FirmwareComparer rates as older than the latest version. Failed deletes are logged
 * as warnings instead of thrown.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using CameraCompanion.ApplicationUtilities;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Common.FileSystem;

namespace CameraCompanion.SetupWizard.FirmwareUpgrade.Private
{
    internal class FirmwareFileOperations : IFirmwareFileOperations
    {
        /// <summary>
        /// Cleanup treats any file whose name contains this suffix anywhere as a partial download.
        /// </summary>
        public const string PartSuffix = ".part";
        private const string FirmwareExtension = ".bin";
        private const char ElementSeparator = '_';
        private const char VersionSeparator = '-';
        private const char Dot = '.';
        private readonly IFileSystemOperations fileSystemOperations;

        public FirmwareFileOperations(IFileSystemOperations fileSystemOperations)
        {
            this.fileSystemOperations = fileSystemOperations;
        }

        public Task RemoveInvalidAndOldFilesAsync(string modelName, string latestVersion)
        {
            Parameter.RequiresNotNullOrWhiteSpace(modelName);
            Parameter.RequiresNotNullOrWhiteSpace(latestVersion);

            return Task.Run(() => { RemoveInvalidAndOldFiles(modelName, latestVersion); });
        }

        public async Task RemoveFileAsync(int firmwareId)
        {
            string path = await InternalTryGetFirmwarePathForIdAsync(firmwareId);
            if (path == null)
            {
                // A missing file is only logged, so removing an unknown id is a no-op rather than
                // an error.
                Log.Warn($"Couldn't find firmware file with for firmware with id: {firmwareId}");
                return;
            }

            if (!fileSystemOperations.DeleteFile(path))
                Log.Warn($"Failed to remove firmware file: {path}");
        }

        public string GetFirmwarePath(int firmwareId, string firmwareVersion, string modelName)
        {
            Parameter.RequiresNotNull(firmwareVersion);
            Parameter.RequiresNotNullOrWhiteSpace(modelName);

            // For id 12, version "1.2.3" and model "Cam/X" this yields "12_1-2-3_Cam-X.bin" under
            // the firmware directory.
            string path = Path.Combine(ApplicationPaths.Firmware, GetFileName(firmwareId, modelName, firmwareVersion));
            // The directory is created here so a caller can write to the returned path straight
            // away.
            CreateTempDirectory();
            return path;
        }

        public Stream CreateFirmwareFile(string firmwarePath)
        {
            Parameter.RequiresNotNullOrWhiteSpace(firmwarePath);
            CreateTempDirectory();

            // FileMode.Create truncates an existing file at the same path, so a repeated download
            // starts from empty.
            return fileSystemOperations.OpenFile(firmwarePath, FileMode.Create);
        }

        public Stream OpenFirmwareFile(string firmwarePath)
        {
            Parameter.RequiresNotNullOrWhiteSpace(firmwarePath);

            return fileSystemOperations.OpenFile(firmwarePath, FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        public Task<string> TryGetFirmwarePathForIdAsync(int firmwareId)
        {
            return InternalTryGetFirmwarePathForIdAsync(firmwareId);
        }

        public Task<bool> RenameFirmwareFileAsync(string firmwarePath, string newName)
        {
            Parameter.RequiresNotNullOrWhiteSpace(firmwarePath);
            Parameter.RequiresNotNullOrWhiteSpace(newName);
            return fileSystemOperations.RenameFileAsync(firmwarePath, newName);
        }

        private async Task<string> InternalTryGetFirmwarePathForIdAsync(int firmwareId)
        {
            // Returns null when no name matches; if several files share the id, the first one
            // enumerated wins.
            return (await GetFilesInTempDirAsync()).FirstOrDefault(f => MatchFirmware(firmwareId, f));
        }

        private Task<List<string>> GetFilesInTempDirAsync()
        {
            return Task.Run(
                () => fileSystemOperations
                    .EnumerateFiles(ApplicationPaths.Firmware)
                    .ToList());
        }

        private static bool MatchFirmware(int firmwareId, string path)
        {
            // The separator is appended so id 1 does not match a file named "12_...".
            return Path.GetFileName(path)?.StartsWith(firmwareId.ToString(CultureInfo.InvariantCulture) + ElementSeparator, StringComparison.OrdinalIgnoreCase) ?? false;
        }

        private void RemoveInvalidAndOldFiles(string modelName, string latestVersion)
        {
            var firmwareDir = ApplicationPaths.Firmware;
            // With no firmware directory there is nothing to clean, so enumeration is skipped.
            if (!fileSystemOperations.DirectoryExists(firmwareDir))
                return;
            // The "*.bin*" pattern matches both finished images and names with ".part" after
            // ".bin".
            foreach (var fileName in fileSystemOperations.EnumerateFiles(firmwareDir, $"*{FirmwareExtension}*"))
            {
                if (fileName == null)
                    continue;
                // For "12_1-2-3_Cam.bin.part" the name without extension is "12_1-2-3_Cam.bin";
                // element 2 is "Cam.bin" and the text before the first dot gives "Cam".
                var modelNameFromFile = Path.GetFileNameWithoutExtension(fileName)
                    .Split(ElementSeparator)[2]
                    .Split(Dot)[0];
                // Compared with the sanitized model name, as written by GetFileName, so files of
                // other models are left alone.
                if (modelNameFromFile != GetValidFileNameString(modelName))
                    continue;
                if (fileName.Contains(PartSuffix))
                    RemovePartlyDownloadedFile(fileName);
                else
                    RemoveOldFirmwareFiles(latestVersion, fileName);
            }
        }

        private void RemoveOldFirmwareFiles(string latestVersion, string fileName)
        {
            try
            {
                // Element 1 holds the version with dashes; turning them back into dots gives
                // "1.2.3" for the comparer.
                var deviceVersionFromFile = Path.GetFileNameWithoutExtension(fileName)
                    ?.Split(ElementSeparator)[1]
                    .Replace(VersionSeparator, Dot);
                // The file is kept unless the comparer says latestVersion is newer than the file's
                // version.
                if (!FirmwareComparer.HasNewerFirmware(deviceVersionFromFile, latestVersion))
                    return;
                if (!fileSystemOperations.DeleteFile(fileName))
                    Log.Warn("Failed to remove firmware file: {0}", fileName);
            }
            catch (ArgumentOutOfRangeException)
            {
                // A name whose version cannot be handled is logged and the file is kept.
                Log.Warn("Firmware file name is not valid: {0}", fileName);
            }
            catch (FormatException)
            {
                Log.Warn("Firmware file name is not valid: {0}", fileName);
            }
        }

        private void RemovePartlyDownloadedFile(string fileName)
        {
            if (!fileSystemOperations.DeleteFile(fileName))
                Log.Warn("Failed to remove firmware file: {0}", fileName);
        }

        private static string GetFileName(int firmwareId, string modelName, string version)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(firmwareId);
            builder.Append(ElementSeparator);
            // Dots in the version become dashes so the name's only dot-extension is ".bin", and
            // cleanup can reverse the mapping.
            builder.Append(version.Replace(Dot, VersionSeparator));
            builder.Append(ElementSeparator);
            builder.Append(GetValidFileNameString(modelName));
            builder.Append(FirmwareExtension);
            return builder.ToString();
        }

        private static string GetValidFileNameString(string fileName)
        {
            // Each invalid file-name character becomes "-", e.g. "Cam/X" becomes "Cam-X".
            return string.Join("-", fileName.Split(Path.GetInvalidFileNameChars()));
        }

        private void CreateTempDirectory()
        {
            fileSystemOperations.CreateDirectoryIfMissing(ApplicationPaths.Firmware);
        }
    }
}
