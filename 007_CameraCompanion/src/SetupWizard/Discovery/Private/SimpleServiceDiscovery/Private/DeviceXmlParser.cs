using System;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Telvonex.Core.Contracts;

namespace CameraCompanion.SetupWizard.Discovery.Private.SimpleServiceDiscovery.Private
{
    /// <summary>
    /// Reads a UPnP device description (root/device: UDN, friendlyName, serialNumber,
    /// presentationURL and the service types of its serviceList).
    /// </summary>
    internal class DeviceXmlParser : IDeviceXmlParser
    {
        public DiscoveredSsdpDevice GetDevice(string deviceDescriptionXml, Uri sourceUri)
        {
            Parameter.RequiresNotNull(sourceUri, nameof(sourceUri));

            XDocument document;
            try
            {
                document = XDocument.Parse(deviceDescriptionXml ?? string.Empty);
            }
            catch (XmlException e)
            {
                throw new SsdpException("Invalid device description document", e);
            }

            // Elements are matched by local name, so descriptions with or without the UPnP device
            // namespace are read alike.
            XElement device = document.Root?.Elements().FirstOrDefault(e => e.Name.LocalName == "device");
            if (device == null)
            {
                throw new SsdpException("Device description document without a device element");
            }

            var serviceTypes = device.Descendants()
                .Where(e => e.Name.LocalName == "serviceType")
                .Select(e => e.Value.Trim())
                .ToList();

            // The service type is the one a search target names, when the device offers it.
            string serviceType = serviceTypes.FirstOrDefault(IsKnownSearchTarget) ?? serviceTypes.FirstOrDefault();

            return new DiscoveredSsdpDevice(
                Value(device, "UDN"),
                Value(device, "friendlyName"),
                Value(device, "serialNumber"),
                Value(device, "presentationURL"),
                serviceType,
                sourceUri);
        }

        private static bool IsKnownSearchTarget(string serviceType)
        {
            return serviceType == SsdpServiceTypeConstants.TelvonexBasicDeviceSearchTarget ||
                   serviceType == SsdpServiceTypeConstants.PritaRoSearchTarget;
        }

        private static string Value(XElement device, string localName)
        {
            return device.Elements().FirstOrDefault(e => e.Name.LocalName == localName)?.Value.Trim();
        }
    }
}
