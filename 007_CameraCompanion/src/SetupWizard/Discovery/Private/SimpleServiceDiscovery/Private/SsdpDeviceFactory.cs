/*
 * Turns an announced LOCATION value into a device record by downloading the description XML with
 * the web client and passing the text and parsed URI to the XML parser.
 */
using System;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Common.Net;

using System.Threading;

namespace CameraCompanion.SetupWizard.Discovery.Private.SimpleServiceDiscovery.Private
{
    internal class SsdpDeviceFactory : ISsdpDeviceFactory
    {
        private readonly IBasicAuthenticationWebTaskClient webTaskClient;
        private readonly IDeviceXmlParser deviceParser;

        public SsdpDeviceFactory(IBasicAuthenticationWebTaskClient webTaskClient, IDeviceXmlParser deviceParser)
        {
            this.deviceParser = deviceParser;
            this.webTaskClient = webTaskClient;
        }

        public async Task<DiscoveredSsdpDevice> GetSsdpDeviceAsync(string location, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(location);
            
            // Only WebException is wrapped as SsdpException, which the discovery service catches
            // to skip the packet; a malformed location throws UriFormatException unwrapped.
            try
            {
                var locationUri = new Uri(location);
                string descriptionXml = await webTaskClient.GetStringAsync(locationUri, ct);
                return deviceParser.GetDevice(descriptionXml, locationUri);
            }
            catch (System.Net.WebException e)
            {
                throw new SsdpException("Failed to download description document", e);
            }
        }
    }
}
