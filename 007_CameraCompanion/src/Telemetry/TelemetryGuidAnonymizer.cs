/*
 * Turns identifiers into stable anonymous ids by hashing them. GenerateId hashes the UTF-16 bytes
 * of the seed with MD5 and formats the 16-byte digest as a lowercase hyphenated GUID string, so
 * the same seed always gives the same id. The camera and site helpers only build the seed.
 */
using System;
using System.Text;
using Telvonex.Core.Contracts;
using Common;
using Common.Telemetry;

namespace CameraCompanion.Telemetry
{
    public static class TelemetryGuidAnonymizer
    {
        public static AnonymousId GenerateId(string seed)
        {
            Parameter.RequiresNotNull(seed);
            var cr = new System.Security.Cryptography.MD5CryptoServiceProvider();
            var guidAsString = new Guid(cr.ComputeHash(Encoding.Unicode.GetBytes(seed))).ToString("D").ToLowerInvariant();

            return new AnonymousId(guidAsString);
        }

        public static AnonymousId GenerateCameraId(SerialNumber serialNumber, uint videoSourceIndex)
        {
            // The seed is the serial number followed by the index in decimal, so "ABC" with index
            // 2 gives "ABC2".
            var sb = new StringBuilder((string)serialNumber);
            sb.Append(videoSourceIndex);
            return GenerateId(sb.ToString());
        }

        public static AnonymousId GenerateCameraId(Cameras.Camera camera) => GenerateCameraId(camera.SerialNumber, camera.VideoSourceIndex);

        public static AnonymousId GenerateSiteId(Sites.Site site)
        {
            Parameter.RequiresNotNull(site);

            return GenerateId(site.Id);
        }
    }
}
