/*
 * Picks the agent installer for a device's chipset architecture by querying a deployments service.
 * It then wraps that installer's file name, SHA-256 checksum and download URL as install info.
 * When the lookup returns nothing, or no installer matches the OS name, the override returns
 * UnknownAcapInstallInfo instead of null.
 */
using CameraCompanion.Devices.Applications.Acaps;
using CameraCompanion.Devices.Applications.Acaps.Private;
using CameraCompanion.Devices.Chipset;
using CameraCompanion.Wrappers.Connect.Deployments;
using CameraCompanion.Wrappers.Vapix.BasicDeviceInformation;
using CameraCompanion.Wrappers.Vapix.Param;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Devices.ProductInfo;

namespace CameraCompanion.SetupWizard.Onboarding.DeploymentAcap
{
    internal sealed class AgentAcapInfoBuilder : AcapInfoBuilder, IAgentAcapInfoBuilder
    {
        /// <summary>
        /// Compared against each installer's OS field with ordinal, case-sensitive string equality.
        /// </summary>
        private const string OsName = "axislinux";
        private readonly IDeploymentsClientWrapper deploymentsClientWrapper;

        public AgentAcapInfoBuilder(
            IParamClientWrapper paramClientWrapper,
            IBasicDeviceInformationClientWrapper basicDeviceInformationClientWrapper,
            IDeploymentsClientWrapper deploymentsClientWrapper)
            : base(paramClientWrapper, basicDeviceInformationClientWrapper)
        {
            this.deploymentsClientWrapper = deploymentsClientWrapper;
        }
        
        protected override async Task<AcapInstallInfo> BuildAcapInfoAsync(Architecture architecture, ProductType productType,
            CancellationToken ct)
        {
            var installers =
                await deploymentsClientWrapper.GetInstallersForArchitectureAsync(architecture, ct);

            if (installers == null)
            {
                return new UnknownAcapInstallInfo();
            }

            // SingleOrDefault returns null when no installer matches, but throws
            // InvalidOperationException if two or more share this OS, and that exception is not
            // caught here.
            var installerDto = installers.SingleOrDefault(d => d.OS == OsName);

            if (installerDto == null)
            {
                return new UnknownAcapInstallInfo();
            }

            return new AgentAcapInstallInfo(installerDto.File, installerDto.Sha256Checksum, installerDto.DownloadUrl);
        }
    }
}
