/*
 * Decides whether an HTTPS server certificate chain is accepted, acting as a TLS validation
 * callback. The primary check passes only when the platform reported no SSL policy errors and one
 * of three things holds: some chain element matches a pinned subject-and-thumbprint pair, the
 * sender is an HttpWebRequest to TrackEndpoint, or some element's thumbprint is in the
 * cross-certificate list. If the primary check fails for any reason, including policy errors, the
 * chain is still accepted when any element's thumbprint is in the injected offline thumbprint
 * cache, which is re-read on every call.
 */
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CameraCompanion.OfflineMode;
using Common.Telemetry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace CameraCompanion.Common.Net.Private
{
    internal class HttpsCertificateValidator : IHttpsCertificateValidator
    {
        private const string AmazonRootCert1Subject = "Amazon Root CA 1";
        private const string AmazonRootCert1Thumbprint = "8da7f965ec5efc37910f1c6e59fdc1cc6a6ede16";
        private const string AmazonRootCert2Subject = "Amazon Root CA 2";
        private const string AmazonRootCert2Thumbprint = "5a8cef45d7a69859767a8c8b4496b578cf474b1a";
        private const string AmazonRootCert3Subject = "Amazon Root CA 3";
        private const string AmazonRootCert3Thumbprint = "0d44dd8c3c8c1a1a58756481e90f2e2affb3d26e";
        private const string AmazonRootCert4Subject = "Amazon Root CA 4";
        private const string AmazonRootCert4Thumbprint = "f6108407d6f8bb67980cc2e244c2ebae1cef63be";
        private const string StarfieldRootCertG2Subject = "Starfield Services Root Certificate Authority - G2";
        private const string StarfieldRootCertG2Thumbprint = "925a8f8d2c6d04e0665f596aff22d863e8256f3f";
        private const string StarfieldClass2RootCertSubject = "Starfield Class 2 Certification Authority";
        private const string StarfieldClass2RootCertThumbprint = "ad7e1c28b064ef8f6003402014c3d0e3370eb58a";
        private const string DigiCertSha2SecureServerCASubject = "DigiCert SHA2 Secure Server CA";
        private const string DigiCertSha2SecureServerCAThumbprint = "1FB86B1168EC743154062E8C9CC5B171A4B7CCB4";
        private const string DigiCertTlsRsaSha2562020CA1Subject = "DigiCert TLS RSA SHA256 2020 CA1";
        private const string DigiCertTlsRsaSha2562020CA1Thumbprint = "6938fd4d98bab03faadb97b34396831e3780aea1";
        private const string DigiCertBaltimoreSubject = "DigiCert Baltimore CA-2 G2";
        private const string DigiCertBaltimoreThumbprint = "A9D53002E97E00E043244F3D170D6F4C414104FD";
        private const string DigiCertSubject = "DigiCert";
        private const string DigiCertThumbprint = "a8985d3a65e5e5c4b2d7d66d40c6dd2fb19c5436";
        /// <summary>
        /// Compared against the request's whole absolute URI, ignoring case, so an added query
        /// string or different path makes the match fail.
        /// </summary>
        internal const string TrackEndpoint = "https://dc.services.visualstudio.com/v2/track";

        /// <summary>
        /// Queried afresh on every callback, so thumbprints added to or removed from it take effect
        /// at the next validation.
        /// </summary>
        private readonly IThumbprintCertificateCache thumbprintCertificateCache;
        
        // Contains all the pinned certificate thumbprints (leaf and intermediate/CA certificates)
        private readonly Dictionary<string, string> pinnedCertificates = 
            new Dictionary<string, string>
            {
                { AmazonRootCert1Subject, AmazonRootCert1Thumbprint },
                { AmazonRootCert2Subject, AmazonRootCert2Thumbprint },
                { AmazonRootCert3Subject, AmazonRootCert3Thumbprint },
                { AmazonRootCert4Subject, AmazonRootCert4Thumbprint },
                { StarfieldRootCertG2Subject, StarfieldRootCertG2Thumbprint },
                { DigiCertSha2SecureServerCASubject, DigiCertSha2SecureServerCAThumbprint },
                { DigiCertTlsRsaSha2562020CA1Subject, DigiCertTlsRsaSha2562020CA1Thumbprint },
                { DigiCertBaltimoreSubject, DigiCertBaltimoreThumbprint },
                { StarfieldClass2RootCertSubject, StarfieldClass2RootCertThumbprint },
                { DigiCertSubject, DigiCertThumbprint }
            };

        public HttpsCertificateValidator(IThumbprintCertificateCache thumbprintCertificateCache)
        {
            this.thumbprintCertificateCache = thumbprintCertificateCache;
        }

        /// <summary>
        /// Precondition: chain is not null. The short-circuit OR means the offline cache is
        /// consulted only after the pinning path has rejected the chain.
        /// </summary>
        public bool CertificateCallback(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            chain.RequiresNotNull(nameof(chain));

            return Validate(sender, chain, sslPolicyErrors) || ValidateAgainstStoredOfflineDevices(chain);
        }

        /// <summary>
        /// Order matters: any SSL policy error rejects at once, and pinned pairs are tried across
        /// every chain element before the endpoint exemption and the cross-certificate list are
        /// checked. Cross-certificate telemetry is therefore recorded only for chains with no
        /// pinned match. Example: for leaf, intermediate and root where only the root matches a
        /// pinned pair, the loop returns true on the third element and the cross list is never
        /// read.
        /// </summary>
        private bool Validate(object sender, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // Validation is successful if no SSL policy errors exist
            if (sslPolicyErrors != SslPolicyErrors.None)
            {
                return false;
            }

            // Check the certificate chain to identify any known and trusted certificates
            // Start by check using the common certificates list
            foreach (X509ChainElement element in chain.ChainElements)
            {
                if (CheckCommonCertificatesTrust(element.Certificate))
                {
                    return true;
                }
            }

            // The pattern match fails for any other sender type, so only HttpWebRequest-based
            // calls can use this exemption, and only after the pinned check has missed.
            if (sender is HttpWebRequest httpWebRequest && httpWebRequest.Address.AbsoluteUri.Equals(TrackEndpoint, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            // Check the cross certificates list, since we didn't find any common certificates
            foreach (X509ChainElement element in chain.ChainElements)
            {
                if (CheckCrossCertificatesTrust(element.Certificate))
                {
                    return true;
                }
            }

            Log.Warn("Could not find any trusted pinned certificate!");
            return false;
        }

        private bool CheckCommonCertificatesTrust(X509Certificate2 cert)
        {
            Log.Trace($"Checking certificate ({cert.Subject}, {cert.Thumbprint}) against pinned certificates.");
            // An element matches when its subject contains a dictionary key as a case-insensitive
            // substring and its thumbprint equals that same key's value ignoring case, so the
            // mixed-case constants above still match. A correct subject with a different
            // thumbprint fails, and a null thumbprint never matches. A duplicate subject key would
            // make the dictionary initializer throw when the instance is created.
            return pinnedCertificates.Any(p => cert.Thumbprint != null && cert.Subject.Contains(p.Key, StringComparison.OrdinalIgnoreCase) && cert.Thumbprint.Equals(p.Value, StringComparison.OrdinalIgnoreCase));
        }

        private static bool CheckCrossCertificatesTrust(X509Certificate2 cert)
        {
            Log.Trace($"Checking certificate ({cert.Subject}, {cert.Thumbprint}) against pinned cross certificates.");
            // Matches on thumbprint alone, ignoring case, and records a security telemetry event
            // each time a chain is accepted this way.
            if (CrossCertificates.CrossCertificatesList.Any(p => cert.Thumbprint != null && cert.Thumbprint.Equals(p, StringComparison.OrdinalIgnoreCase)))
            {
                Track.Event(TelemetryCategory.Security, TelemetryLabel.CrossCertificateTrusted);
                return true;
            }

            return false;
        }

        private bool ValidateAgainstStoredOfflineDevices(X509Chain chain)
        {
            // Read into a list once per call so the chain loop does not re-enumerate the cache.
            // List.Contains compares strings ordinally and with case, unlike the pinned checks, so
            // cached thumbprints must use the same case as X509Certificate2.Thumbprint. An empty
            // cache yields false.
            List<string> offlineThumbs = thumbprintCertificateCache.GetThumbprints().ToList();
            foreach (var element in chain.ChainElements)
            {
                if (offlineThumbs.Contains(element.Certificate.Thumbprint))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
