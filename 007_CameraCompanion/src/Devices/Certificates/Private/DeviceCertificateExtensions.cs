/*
 * Reads device certificate responses: it pulls the raw certificate bytes out of a Certificate's
 * binary payload and loads them as X509Certificate2, either to read the thumbprint or to test the
 * subject against prefixes built from the serial number. A separate helper matches the certificate
 * id against a list of status entries. Every path to the bytes goes through GetCertificateRawData,
 * so an empty payload always surfaces as a CryptographicException.
 */
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Telvonex.Core.Contracts;
using Telvonex.Vapix.DeviceService;
using Common;

namespace CameraCompanion.Devices.Certificates.Private
{
    internal static class DeviceCertificateExtensions
    {
        /// <summary>
        /// Each prefix is joined with the serial number, and a match on any one of them is enough.
        /// </summary>
        private static readonly string[] DefaultSubjectCnPrefixes = {"telvonex-", "ax-"};

        public static string ExtractThumbprint(this Certificate certificate)
        {
            Parameter.RequiresNotNull(certificate);
            return ExtractThumbprint(certificate.Certificate1Field);
        }
        
        public static bool IsTelvonexCertificate(this Certificate certificate, SerialNumber serialNumber)
        {
            Parameter.RequiresNotNull(certificate);
            Parameter.RequiresNotNullOrWhiteSpace((string)serialNumber);

            // X509Certificate2 holds native resources, so the using declaration disposes it after
            // the subject check.
            using var cert = GetX509Certificate2(certificate.Certificate1Field);
            return IsTelvonexCertificate(cert, serialNumber);
        }

        public static string ExtractThumbprint(byte[] rawData)
        {
            Parameter.RequiresNotNull(rawData);
            using var cert = new X509Certificate2(rawData);
            // Thumbprint is the SHA-1 hash of the raw bytes as an uppercase hex string.
            return cert.Thumbprint;
        }

        public static bool IsActiveCertificate(this Certificate certificate, System.Collections.Generic.IEnumerable<CertificateStatus> certificatesStatus)
        {
            Parameter.RequiresNotNull(certificate);
            Parameter.RequiresNotNull(certificatesStatus);
            // Returns true only if an entry has StatusField set and the same certificate id, so an
            // empty list gives false.
            return certificatesStatus.Any(c => c.StatusField && c.CertificateIdField == certificate.CertificateIdField);
        }

        private static X509Certificate2 GetX509Certificate2(BinaryData certificateData)
        {
            return new X509Certificate2(GetCertificateRawData(certificateData));
        }

        private static byte[] GetCertificateRawData(BinaryData certificateData)
        {
            // A missing DataField is turned into a CryptographicException rather than a null
            // reference failure later on.
            return certificateData.DataField?.ToArray() ?? throw new CryptographicException("Invalid certificate response");
        }

        private static bool IsTelvonexCertificate(X509Certificate certificate, SerialNumber serialNumber)
        {
            // Contains, not StartsWith, so the prefix plus serial may appear anywhere in the
            // subject string. Example: serial ABC matches "CN=telvonex-abc".
            return DefaultSubjectCnPrefixes.Any(prefix =>
                certificate.Subject.Contains(prefix + (string)serialNumber, System.StringComparison.OrdinalIgnoreCase));
        }

        private static string ExtractThumbprint(BinaryData certificateData)
        {
            return ExtractThumbprint(GetCertificateRawData(certificateData));
        }
    }
}
