/*
 * Describes a device being onboarded, carrying credentials, a display name, a product type and an
 * optional external agent host given as a string. The product type must not be Unknown and the
 * name must not be blank. The external host is checked only when it is read through
 * TryGetExternalAgentHost, which the onboarding services use to skip installing or removing the
 * agent.
 */
using Telvonex.Core.Contracts;
using CameraCompanion.NorraRia.Communication;
using CameraCompanion.Devices;
using CameraCompanion.Devices.ProductInfo;
using Common;
using System.Net;

namespace CameraCompanion.SetupWizard.Onboarding.Private
{
    internal sealed class OnboardingDevice : Device
    {
        private readonly string externalAgentHost;

        public OnboardingDevice(SerialNumber serialNumber, NetworkCredential credentials,
            ProductType productType, string name, string externalAgentHost = null)
            : base(serialNumber)
        {
            Parameter.Requires(productType != ProductType.Unknown);
            Parameter.RequiresNotNullOrWhiteSpace(name);

            Credentials = credentials;
            Name = name;
            this.externalAgentHost = externalAgentHost;
            ProductType = productType;
        }

        public NetworkCredential Credentials { get; }

        public string Name { get; }

        public ProductType ProductType { get; }

        public bool TryGetExternalAgentHost(out SerialNumber serialNumber)
        {
            // The stored string is converted by an explicit cast; the method returns true only
            // when the converted value is not null, empty or whitespace.
            serialNumber = (SerialNumber)externalAgentHost;
            return !string.IsNullOrWhiteSpace((string)serialNumber);
        }
    }
}
