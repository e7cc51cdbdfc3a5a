/*
 * Stores the offline sites in one JSON file inside a hidden "Offline" folder under the application
 * data path. On save it encrypts each device's username, password and certificate thumbprint for
 * the current user, and on load it decrypts them. One AsyncLock serializes saves and loads so they
 * never touch the file at the same time. Sites with a blank id or name are dropped in both
 * directions. Non-fatal errors are logged and swallowed, and a failed load returns an empty
 * sequence.
 */
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Common.Security;
using Common.Settings;
using CameraCompanion.OfflineMode.Private.OfflineSites.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace CameraCompanion.OfflineMode.Private.OfflineSites.Persistance
{
    [SingleInstance]
    internal class OfflineSiteFileRepository : IOfflineSiteFileRepository
    {
        private const string DirectoryName = "Offline";
        private const string FileName = "offlinesites.json";

        private readonly IStringProtector stringProtector;
        private readonly IApplicationDataPath applicationDataPath;
        private readonly IOfflineSerializer offlineSerializer;
        private readonly string filePath;

        /// <summary>
        /// A single instance is registered, so this one lock covers every caller in the process.
        /// </summary>
        private readonly AsyncLock fileLock = new AsyncLock();

        public OfflineSiteFileRepository(
            IApplicationDataPath applicationDataPath, 
            IOfflineSerializer offlineSerializer,
            IStringProtector stringProtector)
        {
            this.applicationDataPath = applicationDataPath;
            this.offlineSerializer = offlineSerializer;
            this.stringProtector = stringProtector;
            // The folder is checked once at construction, and it is marked hidden only when it is
            // created here.
            var directoryPath = Path.Combine(applicationDataPath.Value, DirectoryName);

            if (!Directory.Exists(directoryPath))
            {
                var info = Directory.CreateDirectory(directoryPath);
                info.Attributes = FileAttributes.Directory | FileAttributes.Hidden;
            }

            this.filePath = Path.Combine(directoryPath, FileName);
        }

        public async Task SaveSitesAsync(IEnumerable<OfflineSite> sites)
        {
            Parameter.RequiresNotNull(sites);

            // Invalid sites are filtered and logged before the lock is taken, so the count logged
            // is the count actually written.
            var validSites = sites.Where(ValidSite).ToList();

            Log.Info($"Storing {validSites.Count} valid sites.");

            using (await fileLock.LockAsync())
            {
                if (!Directory.Exists(applicationDataPath.Value))
                {
                    Directory.CreateDirectory(applicationDataPath.Value);
                }

                try
                {
                    // EncryptSensitiveData is lazy, so the protector runs while the serializer
                    // enumerates. Encryption errors therefore occur inside this try block and are
                    // caught.
                    offlineSerializer.Serialize(filePath, EncryptSensitiveData(validSites));

                    Log.Info($"Successfully stored {validSites.Count} offline sites.");
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    Log.Warn($"Failed to save offline sites. {e}");
                }
            }
        }

        public async Task<IEnumerable<OfflineSite>> GetSitesAsync()
        {
            using (await fileLock.LockAsync())
            {
                // With no file yet, for example on first run, the result is an empty sequence
                // rather than an error.
                if (!File.Exists(filePath))
                {
                    return Enumerable.Empty<OfflineSite>();
                }

                try
                {
                    // A null result from the serializer becomes an empty sequence. ToList forces
                    // decryption inside the try block so protector failures are caught, and sites
                    // are validated only after decryption.
                    return DecryptSensitiveData(offlineSerializer.Deserialize(filePath))?.Where(ValidSite).ToList() ?? Enumerable.Empty<OfflineSite>();
                }
                catch (JsonException e)
                {
                    Log.Warn($"Incorrect serialization. {e}.");
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    Log.Warn($"Failed to load offline sites. {e}");
                }
            }

            // Reached only after one of the catch blocks, so any load failure looks to callers
            // like an empty store.
            return Enumerable.Empty<OfflineSite>();
        }

        private static bool ValidSite(OfflineSite offlineSite)
        {
            // A null site fails this check through the null-conditional access and is logged as
            // invalid.
            if (!string.IsNullOrWhiteSpace(offlineSite?.Id) &&
                !string.IsNullOrWhiteSpace(offlineSite.Name))
            {
                return true;
            }

            Log.Warn($"Invalid site with name '{offlineSite?.Name}', id '{offlineSite?.Id}'.");

            return false;
        }

        private IEnumerable<OfflineSite> EncryptSensitiveData(IEnumerable<OfflineSite> offlineSites) =>
            offlineSites.Select(s => new OfflineSite(s.Id, s.Name, s.Devices.Select(d => d.With(username: stringProtector.ProtectWithCurrentUser(d.Username), password: stringProtector.ProtectWithCurrentUser(d.Password), certificateThumbprint: stringProtector.ProtectWithCurrentUser(d.CertificateThumbprint))).ToList()));

        private IEnumerable<OfflineSite> DecryptSensitiveData(IEnumerable<OfflineSite> encryptedOfflineSites) =>
            encryptedOfflineSites == null 
            ? null
            : encryptedOfflineSites.Select(s => new OfflineSite(s.Id, s.Name, s.Devices.Select(d => d.With(username: stringProtector.UnprotectWithCurrentUser(d.Username), password: stringProtector.UnprotectWithCurrentUser(d.Password), certificateThumbprint: stringProtector.UnprotectWithCurrentUser(d.CertificateThumbprint))).ToList()));
    }
}
