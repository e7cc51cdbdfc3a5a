/*
 * Builds the URI and JSON body for each deployment agent call. The device address is looked up in
 * the IP address cache by serial number and combined with a fixed agent port and an endpoint path.
 * Each body is a single-key JSON object whose value is escaped for use inside a JSON string.
 */
using System;
using System.Globalization;
using System.Web;
using CameraCompanion.Devices;
using CameraCompanion.Devices.DeviceConnection;
using Telvonex.Core.Contracts;

namespace CameraCompanion.SetupWizard.Onboarding.Private.DeploymentAgent
{
    internal sealed class DeploymentAgentRequestBuilder : IDeploymentAgentRequestBuilder
    {
        /// <summary>
        /// Fixed port for the agent, used in every URI this builder generates.
        /// </summary>
        private const string AgentPort = "20001";
        private const string ProxyId = "proxy";
        private const string RegistrationId = "name";
        /// <summary>
        /// Doubled braces become literal braces, so key name with the encoded value cam\"1 yields
        /// {"name" : "cam\"1"}.
        /// </summary>
        private const string PayloadFormat = "{{\"{0}\" : \"{1}\"}}";

        private readonly IIpAddressCache ipAddressCache;

        public DeploymentAgentRequestBuilder(IIpAddressCache ipAddressCache)
        {
            this.ipAddressCache = ipAddressCache;
        }

        public Request GetProxyRequest(Device device)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            // Reading the proxy needs no body, so the payload is empty.
            return new Request(GenerateUri(device, DeploymentAgentApi.ProxyApi), "");
        }

        public Request SetProxyRequest(Device device, string proxy)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNullOrWhiteSpace(proxy, nameof(proxy));

            Uri uri = GenerateUri(device, DeploymentAgentApi.ProxyApi);
            // Escaping keeps quotes or backslashes in the proxy from breaking the JSON.
            string payload = string.Format(CultureInfo.InvariantCulture, PayloadFormat, ProxyId, HttpUtility.JavaScriptStringEncode(proxy));
            return new Request(uri, payload);
        }

        public Request SetRegistrationRequest(Device device, string name)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNullOrWhiteSpace(name, nameof(name));

            Uri uri = GenerateUri(device, DeploymentAgentApi.RegistrationApi);
            string payload = string.Format(CultureInfo.InvariantCulture, PayloadFormat, RegistrationId, HttpUtility.JavaScriptStringEncode(name));
            return new Request(uri, payload);
        }

        private Uri GenerateUri(Device device, string api)
        {
            DeviceAddressInfo deviceAddress = ipAddressCache.Get(device.SerialNumber);
            return new Uri(string.Format(CultureInfo.InvariantCulture, "http://{0}:{1}{2}", deviceAddress.Address, AgentPort, api));
        }
    }
}
