/*
 * Immutable record of one installer, filled once through the constructor and serialized with
 * Newtonsoft.Json; OS is written under the fixed JSON name "os", while File, Sha256Checksum and
 * DownloadUrl take their JSON names from the properties.
 */
using System;
using Newtonsoft.Json;

namespace NorraRia.Deployment
{
    /// <summary>
    /// One installer of the deployment service for an architecture.
    /// </summary>
    public sealed class InstallerDto
    {
        public InstallerDto(string os, string file, string sha256Checksum, Uri downloadUrl)
        {
            OS = os;
            File = file;
            Sha256Checksum = sha256Checksum;
            DownloadUrl = downloadUrl;
        }

        [JsonProperty("os")]
        public string OS { get; }

        [JsonProperty]
        public string File { get; }

        [JsonProperty]
        public string Sha256Checksum { get; }

        [JsonProperty]
        public Uri DownloadUrl { get; }
    }
}
