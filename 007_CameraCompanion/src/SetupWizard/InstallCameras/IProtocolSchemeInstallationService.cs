using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Devices;

namespace CameraCompanion.SetupWizard.InstallCameras
{
    /// <summary>
    /// Controls the HTTP and HTTPS scheme of wizard devices.
    /// </summary>
    public interface IProtocolSchemeInstallationService
    {
        /// <summary>
        /// Changes the default scheme for camera apps to HTTPS and sets Site Profile to be HTTP+HTTPS.
        /// </summary>
        /// <param name="devices"> The devices you want to change protocol scheme for. </param>
        /// <param name="siteId">The site Id.</param>
        /// <param name="ct">The cancellation token.</param>
        Task EnableHttpAsync(System.Collections.Immutable.IImmutableList<WizardDevice> devices, string siteId, CancellationToken ct);
        /// <summary>
        /// Taker a wized device as argument. Checks that HTTPS is not enabled before generating certificate.
        /// Returns true if it generated the certifate using the systems certificate manager. Otherwise false.
        /// </summary>
        /// <param name="device"> The wizard device you want to generate certificate for. </param>
        /// <param name="ct">The cancellation token.</param>
        Task<bool> GenerateCertificateAndSwitchToHttpsAsync(WizardDevice device, CancellationToken ct);


    }
}
