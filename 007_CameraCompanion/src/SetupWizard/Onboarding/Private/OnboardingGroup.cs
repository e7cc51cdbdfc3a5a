/*
 * Pairs a host device, identified by its serial number, with a caller-filled list of tenant
 * devices. It can be built from a serial alone or from a WizardDevice. Only the WizardDevice form
 * keeps the host, so TryGetHost succeeds only in that case, and ToString labels the serial-only
 * form as already onboarded.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Core.Text;

namespace CameraCompanion.SetupWizard.Onboarding.Private
{
    /// <summary>
    /// This class is internal meaning that instances of this class cannot be instantiated outside
    /// this assembly.
    /// </summary>
    internal sealed class OnboardingGroup
    {
        private readonly WizardDevice agentHost;

        public OnboardingGroup(string hostSerialNumber)
        {
            Parameter.RequiresNotNullOrWhiteSpace(hostSerialNumber);
            HostSerialNumber = hostSerialNumber;
        }

        public OnboardingGroup(WizardDevice host) : this(host.SerialNumber)
        {
            Parameter.RequiresNotNull(host);
            this.agentHost = host;
        }

        public string HostSerialNumber { get; }

        public List<WizardDevice> Tenants { get; } = new List<WizardDevice>();

        public bool TryGetHost(out WizardDevice host)
        {
            host = agentHost;
            // WizardDevice is a reference type, so this is a null check: it is false for groups
            // built from a serial alone.
            return host != default(WizardDevice);
        }

        public override string ToString() =>
            $"Host { HostSerialNumber }{ AlreadyOnboarded() } with { ListDevices() }".I();

        private string AlreadyOnboarded() => TryGetHost(out WizardDevice host) ? "" : " (already onboarded)";

        private string ListDevices()
        {
            // With no tenants this gives "Host X with no additional devices". With two tenants it
            // gives "devices A, B", using each tenant's ToString.
            if (!Tenants.Any())
            {
                return "no additional devices";
            }

            return $"devices { string.Join(", ", Tenants) }";
        }
    }
}
