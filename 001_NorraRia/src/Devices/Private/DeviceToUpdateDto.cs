/*
 * Body for changing a device's settings: a required folder reference plus an optional name, video
 * providers, source count, certificate thumbprint and tilt orientation. Only the folder is marked
 * required, so the other fields may be null when serialized.
 */
using NorraRia.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace NorraRia.Devices.Private
{
    [JsonObject]
    internal class DeviceToUpdateDto
    {
        /// <summary>
        /// Every argument after folderId defaults to null, so a caller can build an update that
        /// names only the folder.
        /// </summary>
        public DeviceToUpdateDto(ReferenceDto folderId, string deviceName = null, string videoSourceProvider = null, string recordedVideoProvider = null,
            int? videoSourceCount = null, string certificateThumbprint = null, TiltOrientation? tiltOrientation = null)
        {
            DeviceName = deviceName;
            VideoSourceProvider = videoSourceProvider;
            RecordedVideoProvider = recordedVideoProvider;
            VideoSourceCount = videoSourceCount;
            CertificateThumbprint = certificateThumbprint;
            TiltOrientation = tiltOrientation;
            FolderId = folderId;
        }

        [JsonProperty("name")]
        internal string DeviceName { get; }

        [JsonProperty("videoSourceProvider")]
        internal string VideoSourceProvider { get; }

        [JsonProperty("recordedVideoProvider")]
        internal string RecordedVideoProvider { get; }

        [JsonProperty("videoSourceCount")]
        internal int? VideoSourceCount { get; }

        [JsonProperty("certificateThumbprint")]
        internal string CertificateThumbprint { get; }

        /// <summary>
        /// StringEnumConverter writes the orientation as its enum member name instead of its
        /// number; a null value stays null.
        /// </summary>
        [JsonProperty("tiltOrientation")]
        [JsonConverter(typeof(StringEnumConverter))]
        internal TiltOrientation? TiltOrientation { get; }

        [JsonProperty("folder", Required = Required.Always)]
        internal ReferenceDto FolderId { get; }
    }
}
