using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

namespace CameraCompanion.Common.Net
{
    /// <summary>
    /// Decides whether an HTTPS certificate is accepted; it can accept some certificates that fail
    /// default validation.
    /// </summary>
    public interface IHttpsCertificateValidator
    {
        /// <summary>
        /// Customized certificate validation (especially when using embedded
        /// certificate which has expired - otherwise AMCS io-ref and other
        /// external web refs fail).
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="certificate">Certificate.</param>
        /// <param name="chain">Certificate chain.</param>
        /// <param name="sslPolicyErrors">Ssl policy errors.</param>
        /// <returns>True if certificate is OK. False otherwise.</returns>
        bool CertificateCallback(
            object sender,
            X509Certificate certificate,
            X509Chain chain,
            SslPolicyErrors sslPolicyErrors);
    }
}
